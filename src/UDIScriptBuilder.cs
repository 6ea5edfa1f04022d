/*
 * Turns a UDI parsing configuration (ObjParaCat) into FlexiScript source text and tokenizes it
 * with inherited ScriptBuilder helpers, and can also check or detokenize an existing hex-encoded
 * script. TokenizeFlexiScript either detokenizes TokBuffer or calls BuildScriptUsingObject. That
 * method asks GetFlexiScriptBlocks for the versioned template, then fills it with metadata, global
 * variable declarations and function modules. The Variable and CodeBlock fields are static and are
 * set along the way, by SetFunctionsAndVariables and then by GetGlobalVariables. Every Get...
 * helper reads them, so it only works after those two have run during the same build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NGSolutionGlobals;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace FlexiScriptBuilder
{
    public class UDIScriptBuilder : ScriptBuilder
    {
        /// <summary>
        /// Written into the script as its title metadata, and also searched for by IsValidCode to
        /// recognise a script made by this builder.
        /// </summary>
        private const string FlexiScriptTitle = "Unique Device Identifier";
        /// <summary>
        /// When a separator run has fewer entries than this, GetSuffixAndPrefix ends the byte list
        /// with MinusOneAsterisk; at this count or above, no terminator is added.
        /// </summary>
        private const int MaximumSeparatorsCount = 30;

        /// <summary>
        /// Snippets looked up by key in SetFunctionsAndVariables; static, so every instance sees
        /// the values from the most recent build.
        /// </summary>
        static Variable ParsingFormatSpecifier;
        static Variable ParsingControlVariable;
        static Variable PauseValue;
        static Variable ExtendedAIInfoList;
        static Variable ParsingInputArray;
        static Variable SeparatorList;
        static Variable ParsingTimer;
        static Variable DataFieldSeparator;
        static Variable ErrorBeepDefinition;
        static Variable ParsingOutputBuffer;

        /// <summary>
        /// Per-entry snippets assigned in GetGlobalVariables and used by GetFormattingFields,
        /// GetAIFieldsValues and GetSeparatorValues.
        /// </summary>
        static CodeBlock FormattingField;
        static CodeBlock FieldsValue;
        static CodeBlock SeparatorValue;

        #region public fields
        /// <summary>
        /// Tokenized script bytes; DeTokenizeFlexiScript reads it, and it must be set before any
        /// detokenizing path runs.
        /// </summary>
        public byte[] TokBuffer { get; set; }
        public UDIParsingParaCat ObjParaCat { get; set; }
        #endregion

        #region Ctor
        public UDIScriptBuilder()
        {
        } 
        #endregion

        #region public methods
        /// <summary>
        /// The hex buffer is decoded to script text; the result is true only when both the title
        /// and the base class's FlexiScriptDescription appear in it, and false for an empty decode.
        /// </summary>
        public bool IsValidCode(string buffer)
        {
            string script = GetFlexiScriptFromHexBuffer(buffer);
            if (string.IsNullOrEmpty(script)) return false;
            return script.Contains(FlexiScriptTitle) && script.Contains(FlexiScriptDescription);
        }

        public void SetTokBufferFromHexString(string buffer)
        {
            TokBuffer = HexBufferToByteArray(buffer);
        }

        /// <summary>
        /// When UndecodableRulesPresent is set, the existing script is recovered from TokBuffer
        /// instead of being rebuilt, so TokBuffer must already be set or the overload below throws.
        /// </summary>
        public byte[] TokenizeFlexiScript(bool saveScript)
        {
            if (ObjParaCat == null)
                throw new Exception("UDIParsingParaCat can't be null.");

            string script = ObjParaCat.UndecodableRulesPresent ? DeTokenizeFlexiScript() : BuildScriptUsingObject();
            return TokenizeFlexiScript(script, saveScript);
        }

        public string DeTokenizeFlexiScript()
        {
            if (TokBuffer == null)
                throw new Exception("TokBuffer can't be null.");

            return DeTokenizeFlexiScript(TokBuffer);
        }  
        #endregion

        #region private Helper methods
        // builds script code using scan data
        private string BuildScriptUsingObject()
        {
            // Exceptions are logged to Trace and rethrown to the caller.
            try
            {
                UDIBuildToken token = GetFlexiScriptBlocks();
                if (token == null || string.IsNullOrEmpty(token.Template))
                    throw new Exception("FlexiScript template is empty.");

                // Template placeholders: {0} and {1} receive ">" and "<"; {2}–{5} are metadata
                // snippets, each left empty when its value is empty; {6} is 50, the same number
                // that divides the timer and pause values below; {7} and {8} are the variable
                // declarations and function modules.
                string script = string.Format(token.Template,
                   ">","<",
                   string.IsNullOrEmpty(MetadataCopyright.Parameters[0].DefaultValue) ? string.Empty : string.Format(MetadataCopyright.Snippet, MetadataCopyright.Parameters[0].DefaultValue),
                   string.IsNullOrEmpty(MetadataDescription.Parameters[0].DefaultValue) ? string.Empty : string.Format(MetadataDescription.Snippet, MetadataDescription.Parameters[0].DefaultValue),
                   string.IsNullOrEmpty(FlexiScriptTitle) ? string.Empty : string.Format(MetadataTitle.Snippet, FlexiScriptTitle),
                   string.IsNullOrEmpty(ObjParaCat.GlobalData.UDIVersionInfo.FlexiScriptVersion) ? string.Empty : string.Format(MetadataVersion.Snippet, ObjParaCat.GlobalData.UDIVersionInfo.FlexiScriptVersion),
                   50,
                   GetGlobalVariables(token),
                   GetFunctionModules(token)
                );

                // In multiline mode this removes every whitespace-only line together with its
                // newline, so metadata slots left empty above don't leave blank lines.
                return Regex.Replace(script, @"^\s*$\n", string.Empty, RegexOptions.Multiline);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Any failure here is logged and returns null, and BuildScriptUsingObject turns null into
        /// an exception. SingleOrDefault throws when more than one entry matches, and the catch
        /// turns that into null as well.
        /// </summary>
        private UDIBuildToken GetFlexiScriptBlocks()
        {
            try
            {
                // The language definition is chosen by FlexiScriptVersion alone.
                LanguageDefinition objFSL = LanguageDefinitions.SingleOrDefault(o => { return o.Version == ObjParaCat.GlobalData.UDIVersionInfo.FlexiScriptVersion; });
                if (objFSL == null)
                {
                    Trace.WriteLine("The FlexiScrip Language version " + ObjParaCat.GlobalData.UDIVersionInfo.FlexiScriptVersion + " not found.");
                    return null;
                }
                // A building block must match both BuildBlocksVersion and the codec Version.
                BuildingBlock building_block = objFSL.BuildingBlocks.SingleOrDefault(o => { return o.BuildingBlockVersion == ObjParaCat.GlobalData.UDIVersionInfo.BuildBlocksVersion && o.CodecVersion == ObjParaCat.GlobalData.UDIVersionInfo.Version; });

                if (building_block == null)
                {
                    Trace.WriteLine("The FlexiScrip Language version " + ObjParaCat.GlobalData.UDIVersionInfo.Version + " building blocks not implemented.");
                    return null;
                }
                if (string.IsNullOrEmpty(building_block.Template))
                {
                    Trace.WriteLine("The FlexiScript version " + ObjParaCat.GlobalData.UDIVersionInfo.Version + " template not found.");
                    return null;
                }
                // Runs before the code-block and function check, so the static variables are
                // replaced even when this method then returns null.
                SetFunctionsAndVariables(objFSL);
                if (!building_block.CodeBlocks.Any() || !building_block.Functions.Any())
                {
                    // The message names whichever of the two collections is empty, or both.
                    Trace.WriteLine("The FlexiScript version v" + ObjParaCat.GlobalData.UDIVersionInfo.Version + (building_block.CodeBlocks.Any() ? string.Empty : ", codeblock(s)") + (building_block.Functions.Any() ? string.Empty : ", functions(s)") + " block(s) not found in the FlexiScriptBuilder.FLEXI_SCRIPT_BLOCKS.xml.");
                    return null;
                }

                return new UDIBuildToken() { Template = building_block.Template, Functions = building_block.Functions, CodeTemplates = building_block.CodeBlocks.ToList() };
            }
            catch (Exception e)
            {
                Trace.Write(e.Message);
            }
            return null;
        }

        /// <summary>
        /// A key that is absent leaves its field null, and the matching Get... helper then fails on
        /// .Snippet. A duplicate key makes SingleOrDefault throw, which is logged and rethrown.
        /// </summary>
        private void SetFunctionsAndVariables(LanguageDefinition objFSL)
        {
            try
            {
                ParsingFormatSpecifier = objFSL.Variables.Where(o => o.Key == "AIFmt").SingleOrDefault();
                ParsingControlVariable = objFSL.Variables.Where(o => o.Key == "AICtrl").SingleOrDefault();
                PauseValue = objFSL.Variables.Where(o => o.Key == "AIDely").SingleOrDefault();
                ExtendedAIInfoList = objFSL.Variables.Where(o => o.Key == "AIList").SingleOrDefault();
                ParsingInputArray = objFSL.Variables.Where(o => o.Key == "AIPar").SingleOrDefault();
                SeparatorList = objFSL.Variables.Where(o => o.Key == "AISptr").SingleOrDefault();
                ParsingTimer = objFSL.Variables.Where(o => o.Key == "AITimer").SingleOrDefault();
                DataFieldSeparator = objFSL.Variables.Where(o => o.Key == "DFSptr").SingleOrDefault();
                ErrorBeepDefinition = objFSL.Variables.Where(o => o.Key == "ErrBp").SingleOrDefault();
                ParsingOutputBuffer = objFSL.Variables.Where(o => o.Key == "OutBuf").SingleOrDefault();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                throw e;
            }
        }

        /// <summary>
        /// All function snippets are joined with newlines into one format string, then {0}/{1} are
        /// replaced with "&gt;" and "&lt;". Aggregate needs at least one snippet, which
        /// GetFlexiScriptBlocks guarantees.
        /// </summary>
        private string GetFunctionModules(UDIBuildToken token)
        {
            return string.Format(token.Functions.Select(o => o.Snippet).Aggregate((x, y) => x + Environment.NewLine + y), /*0*/">", /*1*/"<");
        }

        private string GetGlobalVariables(UDIBuildToken token)
        {
            // Only the standard whose AttributeID is "881" drives the whole variable section.
            UDIStandard standard = ObjParaCat.ParsingStandards.Values.Where(o => o.AttributeID == "881").SingleOrDefault();

            // These must be assigned before the helpers below run, because those helpers format
            // with them.
            FormattingField = token.CodeTemplates.Where(o => { return o.Name == "FormattingField"; }).SingleOrDefault();
            FieldsValue = token.CodeTemplates.Where(o => { return o.Name == "FieldsValue"; }).SingleOrDefault();
            SeparatorValue = token.CodeTemplates.Where(o => { return o.Name == "SeparatorValue"; }).SingleOrDefault();

            // The declarations appear in the script in this order, each followed by a newline.
            return GetParsingFormatSpecifier(standard) + Environment.NewLine +
                   GetParsingControlVariable(standard) + Environment.NewLine +
                   GetPauseValue(standard) + Environment.NewLine +
                   GetExtendedAIInfoList() + Environment.NewLine +
                   GetParsingInputArray(standard) + Environment.NewLine +
                   GetSeparatorList(standard) + Environment.NewLine +
                   GetParsingTimer() + Environment.NewLine +
                   GetDataFieldSeparator() + Environment.NewLine +
                   GetErrorBeepDefinition() + Environment.NewLine +
                   GetParsingOutputBuffer(standard) + Environment.NewLine;
        }

        /// <summary>
        /// When there are no Date or GRAR fields, the declared size is 1, which matches the single
        /// placeholder entry GetFormattingFields returns.
        /// </summary>
        private string GetParsingFormatSpecifier(UDIStandard standard)
        {
            List<UDIParsingField> formattingFields = standard.DataSet.Where(o => o.FieldType == GlobalEnumerations.UDIFieldType.Date || o.FieldType == GlobalEnumerations.UDIFieldType.GRAR).ToList();
            return string.Format(ParsingFormatSpecifier.Snippet, formattingFields.Count == 0 ? 1 : formattingFields.Count, GetFormattingFields(formattingFields));
        }

        private string GetParsingControlVariable(UDIStandard standard)
        {
            List<UDIParsingField> dataFields = standard.DataSet.Where(o => o.FieldCategory != GlobalEnumerations.UDIFieldCategories.SEPARATOR).ToList();
            // Each option flag becomes One or MinusOne. ReplaceDecimalPointsValue 1 gives {5}=One,
            // {6}=MinusOne; 2 gives the reverse; any other value gives MinusOne for both. The
            // data-field count falls back to One when it is empty.
            return string.Format(ParsingControlVariable.Snippet, ObjParaCat.IncludeNumberInAI ? One : MinusOne, ObjParaCat.IncludeParanthesisInAI ? One : MinusOne, ObjParaCat.DiscardBarcodesNotMatchingWithUdiRuleValue == 1 ? One : MinusOne, dataFields.Any() ? dataFields.Count.ToString() : One, One, ObjParaCat.ReplaceDecimalPointsValue == 1 ? One : MinusOne, ObjParaCat.ReplaceDecimalPointsValue == 2 ? One : MinusOne);
        }

        private string GetPauseValue(UDIStandard standard)
        {
            List<UDIParsingField> dataFields = standard.DataSet.Where(o => o.FieldCategory != GlobalEnumerations.UDIFieldCategories.SEPARATOR).ToList();
            // The size is the count plus one because GetAIPauseValues writes a leading "0" before
            // one value per field; for example, 3 fields give size 4.
            return string.Format(PauseValue.Snippet, dataFields.Count + 1, GetAIPauseValues(dataFields));
        }

        private string GetExtendedAIInfoList()
        {
            return string.Format(ExtendedAIInfoList.Snippet);
        }

        private string GetParsingInputArray(UDIStandard standard)
        {
            List<UDIParsingField> dataFields = standard.DataSet.Where(o => o.FieldCategory != GlobalEnumerations.UDIFieldCategories.SEPARATOR).ToList();
            // Count falls back to One for an empty list, matching the single placeholder entry
            // from GetAIFieldsValues.
            return string.Format(ParsingInputArray.Snippet, dataFields.Any() ? dataFields.Count.ToString() : One, GetAIFieldsValues(dataFields));
        }

        private string GetSeparatorList(UDIStandard standard)
        {
            List<UDIParsingField> dataFields = standard.DataSet.Where(o => o.FieldCategory != GlobalEnumerations.UDIFieldCategories.SEPARATOR).ToList();
            // GetSeparatorValues writes n+1 entries of two values each for n data fields, so 2
            // fields give 2*(2+1) = 6.
            return string.Format(SeparatorList.Snippet, (2 * (dataFields.Count + 1)).ToString(), GetSeparatorValues(standard));
        }

        private string GetParsingTimer()
        {
            // Both values are divided by 50 in double arithmetic, so they may be fractional:
            // SessionTimeOut 5 gives 5*1000/50 = 100, and PrioritizationTime 75 gives 1.5.
            return string.Format(ParsingTimer.Snippet, ObjParaCat.SessionTimeOut * 1000d / 50d, ObjParaCat.PrioritizationTime / 50d);
        }

        private string GetDataFieldSeparator()
        {
            return string.Format(DataFieldSeparator.Snippet);
        }

        private string GetErrorBeepDefinition()
        {
            return string.Format(ErrorBeepDefinition.Snippet);
        }

        private string GetParsingOutputBuffer(UDIStandard standard)
        {
            List<UDIParsingField> dataFields = standard.DataSet.Where(o => o.FieldCategory != GlobalEnumerations.UDIFieldCategories.SEPARATOR).ToList();
            return string.Format(ParsingOutputBuffer.Snippet, dataFields.Count + 1);
        }

        #region Formatting Fields
        /// <summary>
        /// Each Date or GRAR field becomes one entry: the hex-encoded digits of its value, the
        /// default date or GRAI format, its modifier, a break character, then three MinusOne slots.
        /// </summary>
        private string GetFormattingFields(List<UDIParsingField> formattingFields)
        {
            if (!formattingFields.Any())
                return "(" + MinusOneAsterisk + ")";

            string formattingVariables = string.Empty;
            foreach (var item in formattingFields)
            {
                string dateType = item.FieldType == GlobalEnumerations.UDIFieldType.Date ? ObjParaCat.GlobalData.CommonFormats.DefaultDateFormat.FieldFsValue : ObjParaCat.GlobalData.CommonFormats.DefaultGRAIFormat.FieldFsValue;
                // Date fields use their own separator, and GRAR fields use the shared default GRAI
                // separator. Both are parsed as hex text, and int.Parse throws on anything that
                // isn't hex.
                int breakingCharacterHexValue = item.FieldType == GlobalEnumerations.UDIFieldType.Date ? int.Parse(item.Seperator.FieldValue, System.Globalization.NumberStyles.HexNumber) : int.Parse(ObjParaCat.GlobalData.CommonFormats.DefaultGRAISeparatorFormat.FieldValue, System.Globalization.NumberStyles.HexNumber);
                formattingVariables += ", " + Environment.NewLine + string.Format(FormattingField.Snippet, GetHexValue(item.FieldValue), dateType, item.FieldModifier.FieldFsValue, breakingCharacterHexValue, MinusOne, MinusOne, MinusOne);
            }

            // Drops the leading ", " of the first entry; the newline after it stays, so the list
            // starts on a new line.
            formattingVariables = formattingVariables.Substring(2) + Environment.NewLine;

            return formattingVariables;
        }
        #endregion Formatting field

        #region AI Pause Values
        /// <summary>
        /// The leading "0" is always present. Each field then adds "0", except Checkdigit fields,
        /// which add PauseSeperator.CurrentValue divided by 50; for example, fields [Checkdigit
        /// with 200, other] give "0, 4, 0".
        /// </summary>
        private string GetAIPauseValues(List<UDIParsingField> dataFields)
        {
            string pauseValues = "0";

            if (!dataFields.Any())
                return pauseValues;

            foreach (var item in dataFields)
                pauseValues = pauseValues + ", " + (item.FieldType == GlobalEnumerations.UDIFieldType.Checkdigit ? (item.PauseSeperator.CurrentValue / 50).ToString() : "0");

            return pauseValues;
        }
        #endregion AI Pause Values

        #region AI Field Values
        /// <summary>
        /// Same build-then-trim pattern as GetFormattingFields: one FieldsValue entry per data
        /// field, with the first ", " stripped afterwards.
        /// </summary>
        private string GetAIFieldsValues(List<UDIParsingField> dataFields)
        {
            if (!dataFields.Any())
                return "(" + MinusOneAsterisk + ")";

            string inputArray = string.Empty;
            foreach (var item in dataFields)
            {
                string hexValue = GetHexValue(item.FieldValue);
                inputArray = inputArray + ", " + Environment.NewLine + string.Format(FieldsValue.Snippet, hexValue);
            }

            inputArray = inputArray.Substring(2) + Environment.NewLine;

            return inputArray;
        }
        #endregion

        #region Seperator Values
        /// <summary>
        /// Walks the data fields in DataSet order and treats the Index gap between each pair of
        /// neighbours as holding separator fields. Each entry is (previous suffix, current prefix),
        /// so separators in a gap split into the second slot of one entry and the first slot of the
        /// next. n data fields give n+1 entries.
        /// </summary>
        private string GetSeparatorValues(UDIStandard standard)
        {
            int startIndex = -1, stopIndex = -1;
            string previousSuffix = MinusOneAsterisk;
            string[] additionalCode = new string[] { MinusOneAsterisk, MinusOneAsterisk };

            List<UDIParsingField> dataFields = standard.DataSet.Where(o => o.FieldCategory != GlobalEnumerations.UDIFieldCategories.SEPARATOR).ToList();
            List<UDIParsingField> separatorFields = standard.DataSet.Where(o => o.FieldCategory == GlobalEnumerations.UDIFieldCategories.SEPARATOR).ToList();
            string seperatorList = string.Empty;
            for(int index=0; index<dataFields.Count; index++)
            {
                UDIParsingField field = dataFields[index];
                if (startIndex == -1)
                {
                    startIndex = field.Index;
                    // A first data field at Index 0 has no separators before it, so both slots
                    // stay MinusOneAsterisk.
                    if (startIndex == 0)
                    {
                        seperatorList = string.Format(SeparatorValue.Snippet, MinusOneAsterisk, MinusOneAsterisk);
                    }
                    else
                    {
                        // Separators before the first data field are collected by passing -1 as
                        // the start, so indexes from 0 up to startIndex-1 are scanned.
                        additionalCode = GetSuffixAndPrefix(separatorFields, -1, startIndex);
                        seperatorList = string.Format(SeparatorValue.Snippet, MinusOneAsterisk, additionalCode[0]);
                        previousSuffix = additionalCode[1];
                    }
                }
                else
                {
                    // stopIndex is reset to -1 after every gap, so this always takes the current
                    // field's Index.
                    if (stopIndex == -1)
                        stopIndex = field.Index;
                    additionalCode = GetSuffixAndPrefix(separatorFields, startIndex, stopIndex);
                    seperatorList = seperatorList + "," + Environment.NewLine + string.Format(SeparatorValue.Snippet, previousSuffix, additionalCode[0]);
                    previousSuffix = additionalCode[1];
                    startIndex = stopIndex;
                    stopIndex = -1;
                }
            }

            // Reached only when there are no data fields: a single placeholder entry, matching the
            // declared size 2*(0+1).
            if (startIndex == -1 && stopIndex == -1)
            {
                seperatorList = string.Format(SeparatorValue.Snippet, MinusOneAsterisk, MinusOneAsterisk) + Environment.NewLine;
                return seperatorList;
            }

            // After the loop, startIndex already equals the last data field's Index. When
            // separators follow it, stopIndex is pushed one past the last separator so
            // GetSuffixAndPrefix's loop reaches that separator too.
            stopIndex = dataFields.Last().Index;
            if (startIndex == stopIndex && separatorFields.Any() && separatorFields.Last().Index > stopIndex)
                stopIndex = separatorFields.Last().Index + 1;

            additionalCode = GetSuffixAndPrefix(separatorFields, startIndex, stopIndex);
            seperatorList = seperatorList + "," + Environment.NewLine + string.Format(SeparatorValue.Snippet, previousSuffix, additionalCode[0]) + Environment.NewLine;

            return seperatorList;
        }

        /// <summary>
        /// Scans indexes startIndex+1 to stopIndex-1. Plain separators build a ", 0x.." byte list,
        /// and a Checkdigit-typed separator marks where the run is split. Element 0 goes into the
        /// current entry and element 1 into the next. Example: start 2, stop 5, Index 3 with
        /// FieldValue "0x2F", Index 4 Checkdigit. The result is [0] = "0x2F, " + MinusOneAsterisk,
        /// with [1] unchanged.
        /// </summary>
        private string[] GetSuffixAndPrefix(List<UDIParsingField> separatorFields, int startIndex, int stopIndex)
        {
            string[] suffixAndPrefix = new string[] { MinusOneAsterisk, MinusOneAsterisk };
            int seperatorCount = 0;
            bool suffixIsAfter = true;
            string separatorBytes = string.Empty;
            for (int index = startIndex; index + 1 < stopIndex; index++)
            {
                UDIParsingField field = separatorFields.Where(o => o.Index == index + 1).SingleOrDefault();
                if (field != null)
                {
                    if (field.FieldType == GlobalEnumerations.UDIFieldType.Checkdigit)
                    {
                        // A Checkdigit directly after the start flips the bytes that follow it
                        // into element 1: Checkdigit at 3 and "0x2F" at 4 give [1] = "0x2F, " +
                        // MinusOneAsterisk.
                        if (startIndex + 1 == field.Index)
                            suffixIsAfter = false;
                        if (suffixAndPrefix[0] == MinusOneAsterisk)
                        {
                            if (!string.IsNullOrEmpty(separatorBytes))
                            {
                                if (suffixIsAfter)
                                    suffixAndPrefix[0] = MaximumSeparatorsCount > seperatorCount ? separatorBytes.Substring(2) + ", " + MinusOneAsterisk : separatorBytes.Substring(2);
                                else
                                    suffixAndPrefix[1] = MaximumSeparatorsCount > seperatorCount ? separatorBytes.Substring(2) + ", " + MinusOneAsterisk : separatorBytes.Substring(2);

                            }
                            // Restarts collection after the boundary; concatenating onto null in
                            // C# behaves like concatenating onto an empty string.
                            separatorBytes = null;
                        }
                    }
                    else
                    {
                        // Drops the first two characters of FieldValue and writes "0x" in their
                        // place. seperatorCount is never reset, so it counts every plain separator
                        // in the gap.
                        separatorBytes = separatorBytes + ", 0x" + field.FieldValue.Substring(2);
                        seperatorCount++;
                    }
                }
            }

            if (!string.IsNullOrEmpty(separatorBytes))
            {
                if (suffixIsAfter && suffixAndPrefix[0] == MinusOneAsterisk)
                    suffixAndPrefix[0] = MaximumSeparatorsCount > seperatorCount ? separatorBytes.Substring(2) + ", " + MinusOneAsterisk : separatorBytes.Substring(2);
                else
                    suffixAndPrefix[1] = MaximumSeparatorsCount > seperatorCount ? separatorBytes.Substring(2) + ", " + MinusOneAsterisk : separatorBytes.Substring(2);

            }

            return suffixAndPrefix;
        }
        #endregion

        /// <summary>
        /// Keeps only digit characters and writes each one's character code in hex, so "(01)" gives
        /// "3031". It then pads with "00" to at least four bytes, giving "0x30310000". Longer
        /// inputs are not truncated.
        /// </summary>
        private string GetHexValue(string input)
        {
            string hexValue = string.Empty;
            foreach (char character in input)
            {
                if (char.IsDigit(character))
                    hexValue = hexValue + string.Format("{0:X}", Convert.ToInt32(character));
            }

            for (int j = hexValue.Length / 2; j < 4; j++) hexValue = hexValue + "00";
            hexValue = "0x" + hexValue;
            return hexValue;
        }
        #endregion
    }
}
