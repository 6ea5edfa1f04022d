using System.Collections.Generic;

namespace FlexiScriptBuilder
{
    /// <summary>
    /// One version of the script language, as FLEXI_SCRIPT_BLOCKS.xml defines it.
    /// </summary>
    public class LanguageDefinition
    {
        public string Version { get; set; }
        public List<Variable> Variables { get; set; }
        public List<BuildingBlock> BuildingBlocks { get; set; }
    }

    /// <summary>
    /// The script template, code blocks and functions of one building-block and codec version.
    /// </summary>
    public class BuildingBlock
    {
        public string BuildingBlockVersion { get; set; }
        public string CodecVersion { get; set; }
        public string Template { get; set; }
        public List<CodeBlock> CodeBlocks { get; set; }
        public List<CodeBlock> Functions { get; set; }
    }

    /// <summary>
    /// A named snippet whose placeholders the builder fills. Functions are code blocks too.
    /// </summary>
    public class CodeBlock
    {
        public string Name { get; set; }
        public string Snippet { get; set; }
    }

    /// <summary>
    /// A script variable: its key, the snippet that declares it, and its parameters.
    /// </summary>
    public class Variable
    {
        public string Key { get; set; }
        public string Snippet { get; set; }
        public List<Parameter> Parameters { get; set; }
    }

    public class Parameter
    {
        public string DefaultValue { get; set; }
    }

    /// <summary>
    /// What a build takes from the language definition: the template, functions and code blocks.
    /// </summary>
    public class UDIBuildToken
    {
        public string Template { get; set; }
        public List<CodeBlock> Functions { get; set; }
        public List<CodeBlock> CodeTemplates { get; set; }
    }
}
