using System.Collections.Generic;

namespace NGSolutionGlobals
{
    /// <summary>
    /// The parameter catalogue of the UDI barcode-parsing rules.
    /// </summary>
    public class UDIParsingParaCat
    {
        public bool UndecodableRulesPresent { get; set; }
        public UDIGlobalData GlobalData { get; set; }
        public Dictionary<string, UDIStandard> ParsingStandards { get; set; }
        public bool IncludeNumberInAI { get; set; }
        public bool IncludeParanthesisInAI { get; set; }
        public int DiscardBarcodesNotMatchingWithUdiRuleValue { get; set; }
        public int ReplaceDecimalPointsValue { get; set; }

        /// <summary>
        /// The parsing session's time-out, in seconds.
        /// </summary>
        public int SessionTimeOut { get; set; }

        /// <summary>
        /// The prioritization time, in milliseconds.
        /// </summary>
        public int PrioritizationTime { get; set; }
    }

    public class UDIGlobalData
    {
        public UDIVersionInfo UDIVersionInfo { get; set; }
        public CommonFormats CommonFormats { get; set; }
    }

    public class UDIVersionInfo
    {
        public string FlexiScriptVersion { get; set; }
        public string BuildBlocksVersion { get; set; }
        public string Version { get; set; }
    }

    public class CommonFormats
    {
        public UDIFieldOption DefaultDateFormat { get; set; }
        public UDIFieldOption DefaultGRAIFormat { get; set; }
        public UDIFieldOption DefaultGRAISeparatorFormat { get; set; }
    }

    /// <summary>
    /// One UDI standard. DataSet holds its fields in Index order.
    /// </summary>
    public class UDIStandard
    {
        public string AttributeID { get; set; }
        public List<UDIParsingField> DataSet { get; set; }
    }

    public class UDIParsingField
    {
        public GlobalEnumerations.UDIFieldType FieldType { get; set; }
        public GlobalEnumerations.UDIFieldCategories FieldCategory { get; set; }
        public int Index { get; set; }
        public string FieldValue { get; set; }
        public UDIFieldOption Seperator { get; set; }
        public UDIFieldOption FieldModifier { get; set; }
        public UDIFieldOption PauseSeperator { get; set; }
    }

    /// <summary>
    /// A value chosen for a field or format: FieldValue as the rules hold it (e.g. the hex byte
    /// "2F"), FieldFsValue as the script takes it, and CurrentValue as a number (e.g. a pause in ms).
    /// </summary>
    public class UDIFieldOption
    {
        public string FieldValue { get; set; }
        public string FieldFsValue { get; set; }
        public int CurrentValue { get; set; }
    }
}
