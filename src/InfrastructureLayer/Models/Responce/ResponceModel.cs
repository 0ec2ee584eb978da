namespace InfrastructureLayer.Models.Responce
{
    public class ResponceModel
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
    }

    public class ResponceEntityModel<T>
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public T Entity { get; set; }
    }
}
