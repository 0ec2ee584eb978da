namespace InfrastructureLayer.ViewModels.Store
{
    public class ReqUpdateHobabStore
    {
        public int storeId { get; set; }
        public int lableId { get; set; }
        public double priceChangesSale { get; set; }
        public double priceChangesBuy { get; set; }
    }

    public class LastPriceStore
    {
        public double Sale { get; set; }
        public double Buy { get; set; }
    }
}
