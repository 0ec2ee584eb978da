using System;

namespace InfrastructureLayer.ViewModels.StoreApi
{
    public class Api_StoreGoldPrices
    {
        public string fa_slug { get; set; }
        public string en_slug { get; set; }
        public string price { get; set; }
        public string buyprice { get; set; }
        public string dir { get; set; }
        public DateTime last_update { get; set; }
        public string maxPrice { get; set; }
        public string minPrice { get; set; }
        public double diff { get; set; }
        public string diff_percent { get; set; }
    }
}
