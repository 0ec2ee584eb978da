using System.Collections.Generic;

namespace InfrastructureLayer.ViewModels.TallarelApi
{
    public class LablePriceViewModel
    {
        public int Id { get; set; }
        public string EnName { get; set; }
        public string FaName { get; set; }
        public double? PriceChangesSale { get; set; }
        public double? PriceChangesBuy { get; set; }
        public bool StatusLable { get; set; }
    }

    public class ReqInsertTallarelViewModel
    {
        public int lableId { get; set; }
        public double price { get; set; }
        public string receivedDataFrom { get; set; }
        public int priceSourceId { get; set; }
    }

    public class ReqInsertListTallarelViewModel
    {
        public string receivedDataFrom { get; set; }
        public List<ReqListPriceItem> ListPrice { get; set; }
    }

    public class ReqListPriceItem
    {
        public int lableId { get; set; }
        public double price { get; set; }
    }
}
