namespace NGSolutionGlobals
{
    /// <summary>
    /// The enumerations that the UDI parsing rules use.
    /// </summary>
    public static class GlobalEnumerations
    {
        /// <summary>
        /// The kind of value a UDI field holds. Normal is a plain data field.
        /// </summary>
        public enum UDIFieldType
        {
            Normal,
            Date,
            GRAR,
            Checkdigit
        }

        /// <summary>
        /// Whether a UDI field holds data or separates two data fields.
        /// </summary>
        public enum UDIFieldCategories
        {
            DATA,
            SEPARATOR
        }
    }
}
