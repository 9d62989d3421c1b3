namespace CYBEREL.WMS.Database
{
    /// <summary>
    /// A named value for a parameter of an SQL batch run by DatabaseClient.
    /// </summary>
    public class SQLParameter
    {
        public string Name { get; set; }
        public object Value { get; set; }

        public SQLParameter()
        {
        }

        public SQLParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }
}
