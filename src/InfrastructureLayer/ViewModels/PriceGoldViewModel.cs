namespace InfrastructureLayer.ViewModels
{
    public class PriceGoldViewModel
    {
        public double mesghal_18 { get; set; }
        public double mesghal_20 { get; set; }
        public double mesghal_21 { get; set; }
        public double mesghal_Shemsh { get; set; }
        public double Gram_18 { get; set; }
        public double Gram_24 { get; set; }
        public double Gram_20 { get; set; }
        public double Gram_21 { get; set; }
        public double Gram_Shemsh { get; set; }
        public double Geram_Shemsh_995 { get; set; }
        public double Geram_Shemsh_999 { get; set; }
        public double ArzesheTalaeeSekeh { get; set; }
        public double Sek_Tamam { get; set; }
        public double TavizMotefaregheh { get; set; }
        public double KharidMotefaregheh { get; set; }
        public double Sekeh_Tamam_QeireBanki { get; set; }
        public double Sekeh_nim_QeireBanki { get; set; }
        public double Sekeh_rob_QeireBanki { get; set; }
    }
}
