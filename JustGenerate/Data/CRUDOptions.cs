namespace MySqlStoredProcGenerator.Data
{
    /// <summary>
    /// Which of the standard CRUD procedures and methods are generated, and whether the custom
    /// methods are too.
    /// </summary>
    public class CRUDOptions
    {
        public bool Add { get; set; }
        public bool Delete { get; set; }
        public bool GetAll { get; set; }
        public bool GetById { get; set; }
        public bool Modify { get; set; }
        public bool Custom { get; set; }
    }
}
