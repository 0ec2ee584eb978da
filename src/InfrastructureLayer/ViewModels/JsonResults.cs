namespace InfrastructureLayer.ViewModels
{
    // JSON holders of the controllers' answers, named by how many values they carry.
    public class d<T1, T2>
    {
        public d(T1 success, T2 message) { this.success = success; this.message = message; }
        public T1 success { get; set; }
        public T2 message { get; set; }
    }

    public class e<T1, T2, T3>
    {
        public e(T1 success, T2 message, T3 entity) { this.success = success; this.message = message; this.entity = entity; }
        public T1 success { get; set; }
        public T2 message { get; set; }
        public T3 entity { get; set; }
    }

    public class f<T1>
    {
        public f(T1 message) { this.message = message; }
        public T1 message { get; set; }
    }

    public class g<T1, T2, T3>
    {
        public g(T1 success, T2 entity, T3 message) { this.success = success; this.entity = entity; this.message = message; }
        public T1 success { get; set; }
        public T2 entity { get; set; }
        public T3 message { get; set; }
    }

    // The daily report: opening, closing, highest and lowest price, and the label's currency.
    public class h<T1, T2, T3, T4, T5>
    {
        public h(T1 initialPrice, T2 closingPrice, T3 max, T4 min, T5 currency)
        {
            this.initialPrice = initialPrice; this.closingPrice = closingPrice; this.max = max; this.min = min; this.currency = currency;
        }
        public T1 initialPrice { get; set; }
        public T2 closingPrice { get; set; }
        public T3 max { get; set; }
        public T4 min { get; set; }
        public T5 currency { get; set; }
    }
}
