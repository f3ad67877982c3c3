/*
 * Renders registry keys as text. Each key named in a semicolon-separated root list is opened under
 * a base hive and written as a bracketed header followed by one line per value, and its subkeys
 * are walked depth-first when enabled. Values are printed by kind, with byte-oriented kinds
 * written as comma-separated two-digit hex that wraps near 80 characters. The XML text is the same
 * output with markup characters escaped. All text is rebuilt from the live registry on each read.
 */
using System;
using System.Text;
using Microsoft.Win32;
using torneTec.SessionManagerInterfaces.Support.Services;

namespace torneTec.ConfigurationDeskRapidPro.SessionManagerPlugin.Support.Service
{
    internal class RegistryInfoServiceExtended : IRegistryInfoService
    {
        internal RegistryInfoServiceExtended()
        {
            // Defaults are the local-machine hive, an empty root list and full subkey recursion.
            BaseKey = Registry.LocalMachine;
            RootKey = "";
            GetSubKeys = true;
        }

        public RegistryKey BaseKey { get; set; }

        public string RootKey { get; set; }

        public bool GetSubKeys { get; set; }

        public string DisplayRepresentation
        {
            get
            {
                string info = "";
                // For example, Software\A;Software\B yields two keys rendered one after the other.
                // A key that does not exist makes OpenSubKey return null and is skipped without
                // output.
                var keys = RootKey.Split(';');
                foreach (var key in keys)
                {
                    // Each opened key is disposed when this block ends, after its values and all
                    // subkeys have been written.
                    using (RegistryKey rootKey = BaseKey.OpenSubKey(key))
                    {
                        if (rootKey != null)
                        {
                            // RegistryKey.ToString gives the full name including the hive, e.g.
                            // [HKEY_LOCAL_MACHINE\Software\A].
                            info += $"[{rootKey}]\n";
                            GetValues(rootKey, ref info);
                            info += "\n";

                            if (GetSubKeys)
                            {
                                GetKeys(rootKey, ref info);
                                info += "\n";
                            }
                        }
                    }
                }

                return info;
            }
        }

        public string XMLRepresentation
        {
            get
            {
                // The ampersand must be escaped first; escaping it later would turn the &lt; and
                // &gt; just inserted into &amp;lt; and &amp;gt;.
                return DisplayRepresentation.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
            }
        }

        /// <summary>
        /// UnicodeEncoding with default settings is UTF-16 little-endian, so each character becomes
        /// two bytes: "C:" gives 43,00,3A,00. GetBytes adds no byte-order mark.
        /// </summary>
        private byte[] StringToByteArray(String inputString)
        {
            UnicodeEncoding encoding = new UnicodeEncoding();
            return encoding.GetBytes(inputString);
        }

        private void GetValues(RegistryKey rootKey, ref string returnString)
        {
            // A key without values appends nothing here; the caller still adds the blank line
            // after it.
            if (rootKey.ValueCount > 0)
            {
                string[] values = rootKey.GetValueNames();

                foreach (var value in values)
                {
                    RegistryValueKind kind = rootKey.GetValueKind(value);
                   
                    string data;
                    switch (kind)
                    {
                        case RegistryValueKind.ExpandString:
                            // Read without expansion so environment references such as %PATH% stay
                            // as stored instead of being resolved.
                            string pathValue = (string)rootKey.GetValue(value, "", RegistryValueOptions.DoNotExpandEnvironmentNames);
                            data = $"\"{value}\"={kind}:";
                            // Backslashes are doubled only in the header, i.e. in the value name,
                            // before any hex is appended, so the hex digits are never touched.
                            data = data.Replace(@"\", @"\\");

                            // Wrap position and comma flag start fresh for each value. Position 0
                            // is the start of this value's own line, since data holds only this
                            // value.
                            int lastLineBreak = 0;
                            bool first = false;
                            var bytes = StringToByteArray(pathValue);
                            FormatBinaryData(bytes, ref data, ref lastLineBreak, ref first);

                            returnString += data + "\n";
                            break;

                        case RegistryValueKind.MultiString:
                            // All strings of the value form one continuous hex run that shares the
                            // wrap position and comma flag across strings.
                            string[] multiStringValues = (string[])rootKey.GetValue(value);
                            lastLineBreak = 0;
                            first = false;
                            data = $"\"{value}\"={kind}:";
                            data = data.Replace(@"\", @"\\");

                            for (int i = 0; i < multiStringValues.Length; i ++)
                            {
                                // Each further string is set off by a comma, unless a line break
                                // has just ended the line with one.
                                if (i > 0 && !first)
                                {
                                    data += ",";
                                }
                                var bytes1 = StringToByteArray(multiStringValues[i]);
                                FormatBinaryData(bytes1, ref data, ref lastLineBreak, ref first);
                            }
                            returnString += data + "\n";
                            break;

                        case RegistryValueKind.Binary:
                            byte[] binaryValue = (byte[])rootKey.GetValue(value);
                            lastLineBreak = 0;
                            first = false;
                            data = $"\"{value}\"={kind}:";

                            FormatBinaryData(binaryValue, ref data, ref lastLineBreak, ref first);
                            returnString += data + "\n";
                            break;

                        case RegistryValueKind.DWord:
                            // GetValue returns an int, formatted as unpadded uppercase hex: 255
                            // gives FF, and a negative value such as -1 gives FFFFFFFF.
                            returnString += $"\"{value}\"={kind}:{rootKey.GetValue(value):X}\n";
                            break;

                        default:
                            // Covers every other kind, including plain strings and QWORD values,
                            // which are printed through ToString in quotes. The empty name denotes
                            // the key's default value and is written as @. The whole line, data
                            // included, has its backslashes doubled.
                            data = value == string.Empty ? $"@=\"{rootKey.GetValue(value)}\"\n" : $"\"{value}\"=\"{rootKey.GetValue(value)}\"\n";
                            data = data.Replace(@"\", @"\\");
                            returnString += data;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Appends each byte as two hex digits with commas between them and breaks the line once it
        /// reaches 80 characters counted from lastLineBreak. A break appends comma, backslash,
        /// newline and two spaces, points lastLineBreak at the indent and sets first so that the
        /// next byte skips its comma. Example: after the 13-character header "Foo"=Binary:, the
        /// first byte brings the line to 15 and each further byte adds 3, so the 23rd byte reaches
        /// 81 and forces the break.
        /// </summary>
        private void FormatBinaryData(byte[] bytes, ref string returnString, ref int lastLineBreak, ref bool first)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                // No comma is written before the first byte of this call or right after a break;
                // between calls, the caller supplies the separator.
                if (i != 0 && !first)
                {
                    returnString += ",";
                }
                else
                {
                    first = false;
                }

                returnString += $"{bytes[i]:X2}";

                int lineLength = returnString.Length;
                if ((lineLength - lastLineBreak) >= 80)
                {
                    returnString += ",\\\n  ";
                    // Length minus 2 is the index just after the newline, so the two-space indent
                    // counts toward the next line. That line then holds 27 bytes, 4 + 3 × 26 = 82,
                    // before it breaks again.
                    lastLineBreak = returnString.Length - 2;
                    first = true;
                }
            }
        }

        private void GetKeys(RegistryKey rootKey, ref string returnString)
        {
            // Recurses through every descendant depth-first, each key followed by a blank line. A
            // subkey that opens as null is skipped together with its whole subtree.
            var subKeysNames = rootKey.GetSubKeyNames();
            foreach (var keyName in subKeysNames)
            {
                using (RegistryKey subKey = rootKey.OpenSubKey(keyName))
                {
                    if (subKey != null)
                    {
                        returnString += $"[{subKey}]\n";
                        GetValues(subKey, ref returnString);
                        returnString += "\n";
                        GetKeys(subKey, ref returnString);
                    }
                }
            }
        }
    }
}
