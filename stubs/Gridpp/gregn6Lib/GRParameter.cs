// Stand-in for the Grid++Report 6 COM engine (Windows only): a report parameter, as the report forms read and set it.

namespace gregn6Lib
{
    /// <summary>
    /// A named report parameter. Its value is text; the layout line Parameter.&lt;Name&gt;=&lt;Value&gt;
    /// gives it.
    /// </summary>
    public class GRParameter
    {
        private string value;

        internal GRParameter(string name, string value)
        {
            this.Name = name;
            this.value = value ?? "";
        }

        /// <summary>
        /// The parameter's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The parameter's value (the same text as AsString).
        /// </summary>
        public object Value
        {
            get { return this.value; }
        }

        /// <summary>
        /// The parameter's value as text; null is stored as "".
        /// </summary>
        public string AsString
        {
            get { return this.value; }
            set { this.value = value ?? ""; }
        }
    }
}
