using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace FlexiScriptBuilder
{
    /// <summary>
    /// Base of the script builders: reads the language definitions and the metadata variables
    /// from the embedded FLEXI_SCRIPT_BLOCKS.xml, and converts between script text and its token
    /// buffer.
    /// </summary>
    public abstract class ScriptBuilder
    {
        private const string FlexiScriptBlocksResource = "FlexiScriptBuilder.FLEXI_SCRIPT_BLOCKS.xml";
        private const string SavedScriptFileName = "FlexiScript.txt";
        private const int FirstKeywordToken = 0x80;

        /// <summary>
        /// The keywords of the script language. Each one, standing as a whole word, is written
        /// as the single byte 0x80 + its place in this table.
        /// </summary>
        private static readonly string[] Keywords = new string[] { "function", "var", "const", "for", "if", "return", "true", "false", "and", "parse", "timeout", "beep", "send" };
        private static readonly Regex KeywordPattern = new Regex(@"\b(" + string.Join("|", Keywords) + @")\b");

        private static readonly XElement FlexiScriptBlocks = LoadFlexiScriptBlocks();

        protected const string One = "1";
        protected const string MinusOne = "-1";

        /// <summary>
        /// Marks that every remaining entry of an array is -1.
        /// </summary>
        protected const string MinusOneAsterisk = "-1*";

        #region protected fields
        protected static readonly List<LanguageDefinition> LanguageDefinitions = FlexiScriptBlocks.Elements("LanguageDefinition").Select(o => new LanguageDefinition()
        {
            Version = (string)o.Attribute("Version"),
            Variables = o.Elements("Variable").Select(ReadVariable).ToList(),
            BuildingBlocks = o.Elements("BuildingBlock").Select(b => new BuildingBlock()
            {
                BuildingBlockVersion = (string)b.Attribute("BuildingBlockVersion"),
                CodecVersion = (string)b.Attribute("CodecVersion"),
                Template = (string)b.Element("Template"),
                CodeBlocks = b.Elements("CodeBlock").Select(ReadCodeBlock).ToList(),
                Functions = b.Elements("Function").Select(ReadCodeBlock).ToList()
            }).ToList()
        }).ToList();

        protected static readonly Variable MetadataCopyright = GetMetadata("Copyright");
        protected static readonly Variable MetadataDescription = GetMetadata("Description");
        protected static readonly Variable MetadataTitle = GetMetadata("Title");
        protected static readonly Variable MetadataVersion = GetMetadata("Version");

        /// <summary>
        /// The description that every script built here carries.
        /// </summary>
        protected static string FlexiScriptDescription
        {
            get { return MetadataDescription.Parameters[0].DefaultValue; }
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Reads hex text, two digits a byte.
        /// </summary>
        protected byte[] HexBufferToByteArray(string buffer)
        {
            return Convert.FromHexString(buffer);
        }

        /// <summary>
        /// Detokenizes a hex buffer. A buffer that can't be decoded gives an empty string.
        /// </summary>
        protected string GetFlexiScriptFromHexBuffer(string buffer)
        {
            try
            {
                return DeTokenizeFlexiScript(HexBufferToByteArray(buffer));
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes each keyword of the script as its token byte and every other character as its
        /// ASCII byte. With saveScript true, the script text is also saved to FlexiScript.txt in
        /// the working directory.
        /// </summary>
        protected byte[] TokenizeFlexiScript(string script, bool saveScript)
        {
            if (saveScript)
                File.WriteAllText(SavedScriptFileName, script);

            List<byte> buffer = new List<byte>();
            int position = 0;
            foreach (Match keyword in KeywordPattern.Matches(script))
            {
                buffer.AddRange(Encoding.ASCII.GetBytes(script.Substring(position, keyword.Index - position)));
                buffer.Add((byte)(FirstKeywordToken + Array.IndexOf(Keywords, keyword.Value)));
                position = keyword.Index + keyword.Length;
            }
            buffer.AddRange(Encoding.ASCII.GetBytes(script.Substring(position)));
            return buffer.ToArray();
        }

        /// <summary>
        /// Turns a token buffer back into script text. Throws on a token that names no keyword.
        /// </summary>
        protected string DeTokenizeFlexiScript(byte[] buffer)
        {
            StringBuilder script = new StringBuilder();
            foreach (byte token in buffer)
            {
                if (token < FirstKeywordToken)
                    script.Append((char)token);
                else if (token - FirstKeywordToken < Keywords.Length)
                    script.Append(Keywords[token - FirstKeywordToken]);
                else
                    throw new Exception(string.Format("Unknown token 0x{0:X2}.", token));
            }
            return script.ToString();
        }
        #endregion

        #region private methods
        private static XElement LoadFlexiScriptBlocks()
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(FlexiScriptBlocksResource))
            {
                return XDocument.Load(stream).Root;
            }
        }

        private static Variable GetMetadata(string key)
        {
            return FlexiScriptBlocks.Element("Metadata").Elements("Variable").Select(ReadVariable).Single(o => o.Key == key);
        }

        private static Variable ReadVariable(XElement element)
        {
            return new Variable()
            {
                Key = (string)element.Attribute("Key"),
                Snippet = (string)element.Element("Snippet"),
                Parameters = element.Elements("Parameter").Select(o => new Parameter() { DefaultValue = (string)o.Attribute("DefaultValue") }).ToList()
            };
        }

        private static CodeBlock ReadCodeBlock(XElement element)
        {
            return new CodeBlock() { Name = (string)element.Attribute("Name"), Snippet = (string)element.Element("Snippet") };
        }
        #endregion
    }
}
