/*
 * Reads price sources from pricesource; errors are not caught and reach the caller, and a missing
 * row gives null.
 */
using Dapper;
using DomainLayer;

namespace ApplicationLayer
{
    public static class PriceSourceService
    {
        public static PriceSource GetDefaultPriceSource()
        {
            using (var db = Db.Open())
            {
                // With several default rows the one with the smallest id wins.
                return db.QueryFirstOrDefault<PriceSource>("SELECT * FROM pricesource WHERE isdefault ORDER BY id LIMIT 1");
            }
        }

        public static PriceSource GetPriceSourceById(int id)
        {
            using (var db = Db.Open())
            {
                return db.QueryFirstOrDefault<PriceSource>("SELECT * FROM pricesource WHERE id = @id", new { id });
            }
        }
    }
}
