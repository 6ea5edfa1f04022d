/*
 * Exercises UDIScriptBuilder with xUnit. Helpers assemble a single-standard GS1 catalogue from
 * fields and turn it into script text. That text has line endings normalized to \n, so expected
 * snippets compare the same on any platform. The tests cover the generated arrays, the hex round
 * trip, the validity check, saving and the error messages. SaveScriptWritesTheScriptText leaves
 * FlexiScript.txt in the shared working directory.
 */
using System;
using System.Collections.Generic;
using FlexiScriptBuilder;
using NGSolutionGlobals;
using Xunit;

namespace FlexiScriptBuilder.Tests
{
    public class UDIScriptBuilderTests
    {
        #region helpers
        /// <summary>
        /// Every catalogue has one "GS1" standard with AttributeID 881, YYMMDD as the default date
        /// and IncludeNumberInAI set. flexiScriptVersion picks the language version, and "9.9" is
        /// expected to end in an empty-template error.
        /// </summary>
        private static UDIParsingParaCat ParaCat(string flexiScriptVersion, params UDIParsingField[] dataSet)
        {
            return new UDIParsingParaCat()
            {
                GlobalData = new UDIGlobalData()
                {
                    UDIVersionInfo = new UDIVersionInfo() { FlexiScriptVersion = flexiScriptVersion, BuildBlocksVersion = "1.0", Version = "1.0" },
                    CommonFormats = new CommonFormats() { DefaultDateFormat = new UDIFieldOption() { FieldFsValue = "YYMMDD" } }
                },
                ParsingStandards = new Dictionary<string, UDIStandard>() { { "GS1", new UDIStandard() { AttributeID = "881", DataSet = new List<UDIParsingField>(dataSet) } } },
                IncludeNumberInAI = true,
                ReplaceDecimalPointsValue = 2,
                SessionTimeOut = 5,
                PrioritizationTime = 200
            };
        }

        private static UDIParsingField Field(int index, string value, GlobalEnumerations.UDIFieldType type = GlobalEnumerations.UDIFieldType.Normal)
        {
            return new UDIParsingField() { Index = index, FieldValue = value, FieldType = type };
        }

        /// <summary>
        /// Differs from Field only in FieldCategory, because Field leaves it at the enum default,
        /// DATA.
        /// </summary>
        private static UDIParsingField Separator(int index, string value, GlobalEnumerations.UDIFieldType type = GlobalEnumerations.UDIFieldType.Normal)
        {
            return new UDIParsingField() { Index = index, FieldValue = value, FieldType = type, FieldCategory = GlobalEnumerations.UDIFieldCategories.SEPARATOR };
        }

        private static UDIParsingParaCat ThreeFieldRule()
        {
            UDIParsingField date = Field(2, "(17)", GlobalEnumerations.UDIFieldType.Date);
            date.Seperator = new UDIFieldOption() { FieldValue = "2F" };
            date.FieldModifier = new UDIFieldOption() { FieldFsValue = "0" };
            return ParaCat("1.0", Field(0, "(01)"), Separator(1, "0x1D"), date, Separator(3, "0x1D"), Field(4, "(10)"));
        }

        private static string Build(UDIParsingParaCat paraCat)
        {
            UDIScriptBuilder builder = new UDIScriptBuilder() { ObjParaCat = paraCat };
            // The parameterless DeTokenizeFlexiScript reads TokBuffer, so the built bytes must be
            // stored there first.
            builder.TokBuffer = builder.TokenizeFlexiScript(false);
            return builder.DeTokenizeFlexiScript().Replace(Environment.NewLine, "\n");
        }
        #endregion

        #region public methods
        [Fact]
        public void TokenizeFlexiScript_BuildsTheScriptFromTheRules()
        {
            byte[] buffer = new UDIScriptBuilder() { ObjParaCat = ThreeFieldRule() }.TokenizeFlexiScript(false);
            UDIScriptBuilder reader = new UDIScriptBuilder() { TokBuffer = buffer };
            string script = reader.DeTokenizeFlexiScript().Replace(Environment.NewLine, "\n");

            // Compares raw bytes, so it catches a change in keyword tokens that the text checks
            // below can't see, because detokenizing restores the words.
            Assert.Contains("0A82205449434B203D2035303B0A81204149466D745B315D", Convert.ToHexString(buffer));
            Assert.Contains("#title \"Unique Device Identifier\"\n#version \"1.0\"\nconst TICK = 50;\n", script);
            Assert.Contains("var AIFmt[1] =\n{\n(0x31370000, YYMMDD, 0, 47, -1, -1, -1)\n};\n", script);
            // The fourth entry matches the AIPar length in both this test and the no-data test: 3
            // here, 1 there.
            Assert.Contains("var AICtrl[7] = { 1, -1, -1, 3, 1, -1, 1 };\n", script);
            Assert.Contains("var AIPar[3] =\n{\n(0x30310000), \n(0x31370000), \n(0x31300000)\n};\n", script);
            // In these tests the length is two entries per data field plus two: 8 for three
            // fields, 6 for two, 2 for none. The 0x1D separators at indexes 1 and 3 show up in the
            // second and third pairs.
            Assert.Contains("var AISptr[8] =\n{\n(-1*), (-1*),\n(-1*), (0x1D, -1*),\n(-1*), (0x1D, -1*),\n(-1*), (-1*)\n};\n", script);
            Assert.Contains("var AITimer[2] = { 100, 4 };\nvar DFSptr = 0x1D;\nvar ErrBp[3] = { 2, 100, 50 };\nvar OutBuf[4];\nfunction OnScan(data)\n", script);
            Assert.Contains("        if (OutBuf[i + 1] > 0) found = found + 1;\n", script);
            Assert.EndsWith("}\n</script>\n", script);
        }

        [Fact]
        public void TokenizeFlexiScript_RetokenizesTokBufferWhenRulesAreUndecodable()
        {
            byte[] buffer = new UDIScriptBuilder() { ObjParaCat = ThreeFieldRule() }.TokenizeFlexiScript(false);
            UDIParsingParaCat undecodable = new UDIParsingParaCat() { UndecodableRulesPresent = true };

            // The catalogue holds nothing but the flag, and the output is expected to equal the
            // given buffer byte for byte.
            Assert.Equal(buffer, new UDIScriptBuilder() { ObjParaCat = undecodable, TokBuffer = buffer }.TokenizeFlexiScript(false));
        }

        [Fact]
        public void SetTokBufferFromHexString_LoadsTheBufferThatDeTokenizeFlexiScriptReads()
        {
            UDIScriptBuilder builder = new UDIScriptBuilder();
            // Loading the buffer from hex needs no ObjParaCat.
            builder.SetTokBufferFromHexString("812078203D2031303B");

            Assert.Equal("var x = 10;", builder.DeTokenizeFlexiScript());
        }

        [Fact]
        public void IsValidCode_AcceptsOnlyBuffersBuiltHere()
        {
            string hex = Convert.ToHexString(new UDIScriptBuilder() { ObjParaCat = ThreeFieldRule() }.TokenizeFlexiScript(false));
            UDIScriptBuilder builder = new UDIScriptBuilder();

            Assert.True(builder.IsValidCode(hex));
            // Rejected even though it detokenizes cleanly, so IsValidCode judges more than whether
            // the bytes can be decoded.
            Assert.False(builder.IsValidCode("812078203D2031303B"));
            // Text that is not hex gives false rather than an exception.
            Assert.False(builder.IsValidCode("not hex"));
        }
        #endregion

        #region rules and errors
        [Fact]
        public void SaveScriptWritesTheScriptText()
        {
            // With true, the script text is written to FlexiScript.txt and must equal the
            // detokenized buffer exactly, line endings included.
            byte[] buffer = new UDIScriptBuilder() { ObjParaCat = ThreeFieldRule() }.TokenizeFlexiScript(true);

            Assert.Equal(new UDIScriptBuilder() { TokBuffer = buffer }.DeTokenizeFlexiScript(), System.IO.File.ReadAllText("FlexiScript.txt"));
        }

        [Fact]
        public void CheckdigitPauseSeparatorMovesTheBytesAfterItToTheNextSlot()
        {
            UDIParsingField checkdigit = Field(3, "(10)", GlobalEnumerations.UDIFieldType.Checkdigit);
            // The pause is set on the checkdigit data field, and the test expects 10 in the third
            // AIDely slot.
            checkdigit.PauseSeperator = new UDIFieldOption() { CurrentValue = 500 };
            string script = Build(ParaCat("1.0", Field(0, "(01)"), Separator(1, "0x00", GlobalEnumerations.UDIFieldType.Checkdigit), Separator(2, "0x1D"), checkdigit));

            Assert.Contains("var AIDely[3] = { 0, 0, 10 };\n", script);
            // The 0x1D separator at index 2 lands as the first entry of the third pair, not in the
            // second pair, because it follows the checkdigit separator at index 1.
            Assert.Contains("var AISptr[6] =\n{\n(-1*), (-1*),\n(-1*), (-1*),\n(0x1D, -1*), (-1*)\n};\n", script);
        }

        [Fact]
        public void NoDataFieldsGivePlaceholderEntries()
        {
            // With no data field, each array gets one "-1*" placeholder entry instead of being
            // empty.
            string script = Build(ParaCat("1.0", Separator(0, "0x1D")));

            Assert.Contains("var AIFmt[1] =\n{\n(-1*)\n};\nvar AICtrl[7] = { 1, -1, -1, 1, 1, -1, 1 };\nvar AIDely[1] = { 0 };\n", script);
            Assert.Contains("var AIPar[1] =\n{\n(-1*)\n};\nvar AISptr[2] =\n{\n(-1*), (-1*)\n};\n", script);
            Assert.Contains("var OutBuf[1];\n", script);
        }

        [Fact]
        public void ErrorPathsThrow()
        {
            UDIScriptBuilder builder = new UDIScriptBuilder();

            // Order matters: the first two calls run before any catalogue or buffer is set.
            Assert.Equal("UDIParsingParaCat can't be null.", Assert.Throws<Exception>(() => builder.TokenizeFlexiScript(false)).Message);
            Assert.Equal("TokBuffer can't be null.", Assert.Throws<Exception>(() => builder.DeTokenizeFlexiScript()).Message);
            builder.ObjParaCat = ParaCat("9.9", Field(0, "(01)"));
            Assert.Equal("FlexiScript template is empty.", Assert.Throws<Exception>(() => builder.TokenizeFlexiScript(false)).Message);
            // FF is past the keyword tokens of the base table, 0x80 plus its 13 entries, so
            // detokenizing it is expected to throw.
            builder.SetTokBufferFromHexString("FF");
            Assert.Throws<Exception>(() => builder.DeTokenizeFlexiScript());
        }
        #endregion
    }
}
