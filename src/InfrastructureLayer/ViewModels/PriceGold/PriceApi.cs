using System;

namespace InfrastructureLayer.ViewModels.PriceGold
{
    public class PriceApi
    {
        public string api_updated_at { get; set; }
        public DateTime api_updated_at_DateTime { get; set; }
        public string price { get; set; }
        public string pre_price { get; set; }
        public string min { get; set; }
        public string max { get; set; }
        public string diff { get; set; }
        public string diff_percent { get; set; }
        public string direction { get; set; }
        public string slug { get; set; }
        public string f_slug { get; set; }
        public string priceBuy { get; set; }
        public string priceSale { get; set; }
    }
}
