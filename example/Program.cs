/*
 * Sets up one GS1 rule, tokenizes it and sends the result round trip through hex text. The first
 * builder needs only ObjParaCat to produce the byte buffer. The second builder holds no rules and
 * works only from the buffer it loads from the hex string, so it shows what a later reader of that
 * text gets.
 */
using System;
using System.Collections.Generic;
using FlexiScriptBuilder;
using NGSolutionGlobals;

namespace Example
{
    /// <summary>
    /// Builds the script for a UDI rule of the fields (01), (17) and (10), prints its token buffer
    /// as hex, then reads that hex back with a new builder.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // The date field's Seperator "2F" and the default YYMMDD format reach the script's
            // AIFmt entry. For this same data set the tests expect (0x31370000, YYMMDD, 0, 47, -1,
            // -1, -1), and 47 is hex 2F.
            UDIParsingParaCat paraCat = new UDIParsingParaCat()
            {
                GlobalData = new UDIGlobalData()
                {
                    UDIVersionInfo = new UDIVersionInfo() { FlexiScriptVersion = "1.0", BuildBlocksVersion = "1.0", Version = "1.0" },
                    CommonFormats = new CommonFormats() { DefaultDateFormat = new UDIFieldOption() { FieldFsValue = "YYMMDD" } }
                },
                ParsingStandards = new Dictionary<string, UDIStandard>()
                {
                    { "GS1", new UDIStandard()
                        {
                            AttributeID = "881",
                            DataSet = new List<UDIParsingField>()
                            {
                                new UDIParsingField() { Index = 0, FieldValue = "(01)" },
                                new UDIParsingField() { Index = 1, FieldValue = "0x1D", FieldCategory = GlobalEnumerations.UDIFieldCategories.SEPARATOR },
                                new UDIParsingField() { Index = 2, FieldValue = "(17)", FieldType = GlobalEnumerations.UDIFieldType.Date, Seperator = new UDIFieldOption() { FieldValue = "2F" }, FieldModifier = new UDIFieldOption() { FieldFsValue = "0" } },
                                new UDIParsingField() { Index = 3, FieldValue = "0x1D", FieldCategory = GlobalEnumerations.UDIFieldCategories.SEPARATOR },
                                new UDIParsingField() { Index = 4, FieldValue = "(10)" }
                            }
                        }
                    }
                },
                IncludeParanthesisInAI = true,
                SessionTimeOut = 5,
                PrioritizationTime = 200
            };

            // Passing false keeps the script text from also being written to FlexiScript.txt in
            // the working directory.
            byte[] buffer = new UDIScriptBuilder() { ObjParaCat = paraCat }.TokenizeFlexiScript(false);
            // Convert.ToHexString writes two uppercase digits a byte, the form the reader loads
            // back below.
            string hex = Convert.ToHexString(buffer);
            Console.WriteLine(hex);

            UDIScriptBuilder reader = new UDIScriptBuilder();
            reader.SetTokBufferFromHexString(hex);
            Console.WriteLine(reader.DeTokenizeFlexiScript());
            // The tests expect True for a buffer that a builder produced from rules, and False for
            // hand-written or non-hex input.
            Console.WriteLine(reader.IsValidCode(hex));
        }
    }
}
