/*
 * Stores settings in a text file with three levels: groups in angle brackets, sections in square
 * brackets, and key=value lines, with '#' comment lines kept alongside the next header or key.
 * Every get or set rereads the whole file through ReadFile into a sorted list of Setting objects.
 * SetSetting then changes or appends one entry, and WriteFile rewrites the entire file from that
 * list. Nothing is cached between calls, so changes made to the file by hand show up on the next
 * read. Connect and Disconnect do no work here.
 */
namespace Pririvia.Data.Services
{
    #region Namespace Inherited References
    using System;
    using System.Collections;
    using System.IO;
    using Pririvia.Business;
    using Pririvia.Framework;
    #endregion

    /// <summary>
    /// This service handles a ".ini" configuration file to govern the manipulation
    /// of the Settings/Config framework.
    /// </summary>
    public class IniSettingService : PririviaBase, ISettingService
    {
        #region Private Class Members
        /// <summary>
        /// Path of the file. It stays null when the constructor gets a null or empty path;
        /// File.Exists is then false, reads yield an empty list, and GetSetting returns its
        /// default.
        /// </summary>
        private String _IniFile;
        /// <summary>
        /// Index 0 marks a group line and index 1 is only stripped from it. Only index 0 is
        /// compared with a line's first character, so it must be one character long to match; the
        /// section delimiters work the same way.
        /// </summary>
        private String[] _GroupDelimiters = new String[] { "<", ">" };
        private String[] _SectionDelimiters = new String[] { "[", "]" };
        private String _KeyValueDelimiter = "=";
        /// <summary>
        /// Compared with a single character, like the opening delimiters. Matching lines are kept
        /// whole, marker included.
        /// </summary>
        private String _CommentCharacter = "#";
        #endregion

        #region Constructors
        /// <summary>
        /// This constructor sets the path of the ".ini" file.
        /// </summary>
        public IniSettingService(String iniFile)
        {
            if (!String.IsNullOrEmpty(iniFile))
            {
                _IniFile = iniFile;
            }
        }
        #endregion

        #region Properties
        public String[] GroupDelimiters
        {
            get { return _GroupDelimiters; }
            set { _GroupDelimiters = value; }
        }
        public String[] SectionDelimiters
        {
            get { return _SectionDelimiters; }
            set { _SectionDelimiters = value; }
        }
        public String KeyValueDelimiter
        {
            get { return _KeyValueDelimiter; }
            set { _KeyValueDelimiter = value; }
        }
        public String CommentCharacter
        {
            get { return _CommentCharacter; }
            set { _CommentCharacter = value; }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Helper method to read the configuration file for settings.
        /// </summary>
        /// <returns></returns>
        private ArrayList ReadFile()
        {
            // Stays empty when the file does not exist, which both public methods treat as no
            // stored settings.
            ArrayList settings = new ArrayList();
            if (File.Exists(_IniFile))
            {
                StreamReader sr = new StreamReader(_IniFile);

                // The current group and section carry over to every key line until the next header
                // replaces them; keys before any header get empty strings.
                String group = "";
                String section = "";
                // Comment lines seen since the last non-comment line, joined with newlines.
                String comments = "";

                // Slot 0 holds the comments above the current group header, slot 1 those above the
                // current section header, and slot 2 those directly above a key; each Setting
                // receives all three.
                String[] allComments = new String[3] { "", "", "" };
                while (!sr.EndOfStream)
                {
                    String line = sr.ReadLine();
                    line = line.Trim();

                    if (String.IsNullOrEmpty(line))
                    {
                        // The one-space placeholder lets Substring(0, 1) run on a blank line,
                        // which would otherwise throw on an empty string.
                        line = " ";
                    }

                    // The line type is decided by its first character alone.
                    String criteria = line.Substring(0, 1);
                    if (criteria == _GroupDelimiters[0])
                    {
                        allComments[0] = comments;
                        comments = "";
                        // Every occurrence of both delimiters is removed and the text trimmed, so
                        // "< Main >" becomes group "Main".
                        group = line.Replace(_GroupDelimiters[0], "")
                            .Replace(_GroupDelimiters[1], "").Trim();
                    }
                    else if (criteria == _SectionDelimiters[0])
                    {
                        allComments[1] = comments;
                        comments = "";
                        section = line.Replace(_SectionDelimiters[0], "")
                            .Replace(_SectionDelimiters[1], "").Trim();
                    }
                    else if (criteria == _CommentCharacter)
                    {
                        comments += (String.IsNullOrEmpty(comments) ? "" : System.Environment.NewLine)
                            + line.Trim();
                    }
                    else
                    {
                        // Pending comments belong to this key and are cleared so they are not
                        // attached to the following key as well.
                        allComments[2] = comments;
                        comments = "";
                        String key = "";
                        String data = "";
                        if (line.Contains(_KeyValueDelimiter))
                        {
                            // The key ends at the first delimiter and the data starts one
                            // character after it, so "Timeout = 30" gives "Timeout" and "30", and
                            // "a=b=c" gives "a" and "b=c".
                            key = line.Substring(0,
                                line.IndexOf(_KeyValueDelimiter)).Trim();
                            data = line.Substring(line.IndexOf(_KeyValueDelimiter) + 1
                            ).Trim();
                        }
                        else
                        {
                            // A line without the delimiter becomes a key with empty data, which
                            // WriteFile writes back as the bare key.
                            key = line.Trim();
                        }
                        settings.Add(new Setting(group, section, key, data, allComments));
                        // A fresh array goes to the next key so the one just handed over is not
                        // altered later. Group and section comments carry forward, and the key
                        // comment slot starts empty.
                        allComments = new String[3] { allComments[0], allComments[1], "" };
                    }

                }
                sr.Close();
                // ArrayList.Sort orders the entries by Setting's own comparison.
                settings.Sort();
            }

            return settings;
        }

        /// <summary>
        /// Helper method to write to configuration file for settings.
        /// </summary>
        /// <param name="settings"></param>
        private void WriteFile(ArrayList settings)
        {
            if (!File.Exists(_IniFile))
            {
                FileStream fs = File.Create(_IniFile);
                fs.Close();
            }

            // The file is overwritten from scratch, so only what the list holds is written.
            StreamWriter sw = new StreamWriter(_IniFile);
            // The last group and section written. They start empty, so settings with an empty
            // group or section get no header and no indentation.
            String group = "";
            String section = "";
            // These are the indent for lines inside a group and the extra indent for lines inside
            // a section. For group "A", section "S" and key "k" with data "v", the output is
            // "<A>", " [S]", "  k=v".
            String spaces = "";
            String keyspaces = "";
            foreach (Setting s in settings)
            {
                // A header is written each time the group differs from the previous setting's, so
                // a group's entries must sit together in the list or its header repeats.
                if (s.Group != group)
                {
                    group = s.Group;

                    if (!String.IsNullOrEmpty(s.Comments[0]))
                    {
                        sw.WriteLine(s.Comments[0]);
                    }
                    sw.WriteLine(_GroupDelimiters[0] + s.Group +
                        _GroupDelimiters[1]);

                    // Resetting section forces a section header under the new group even when the
                    // name matches the previous group's section.
                    section = "";
                    spaces = " ";
                    keyspaces = "";
                }
                if (s.Section != section)
                {
                    section = s.Section;

                    if (!String.IsNullOrEmpty(s.Comments[1]))
                    {
                        sw.WriteLine(spaces + s.Comments[1]);
                    }
                    sw.WriteLine(spaces + _SectionDelimiters[0] + s.Section +
                        _SectionDelimiters[1]);

                    keyspaces = " ";
                }
                // Comment text from ReadFile already starts with the comment character, so it is
                // written as is, only indented.
                if (!String.IsNullOrEmpty(s.Comments[2]))
                {
                    sw.WriteLine(spaces + keyspaces + s.Comments[2]);
                }
                // Empty data writes the key alone, with no delimiter.
                sw.WriteLine(spaces + keyspaces + s.Key +
                          (String.IsNullOrEmpty(s.Data) ? "" : _KeyValueDelimiter + s.Data));
            }
            sw.Close();
        }
        #endregion

        #region ISettingService
        /// <summary>
        /// Sets a setting value for the application.
        /// </summary>
        /// <param name="section">The section/module where the setting
        /// is stored.</param>
        /// <param name="key">The key under the section/module.</param>
        /// <param name="newValue">The new value of the  key.</param>
        public void SetSetting(String group, String section, String key, String newValue)
        {
            // The file is read fresh on every call, so the update applies to its current contents.
            ArrayList settings = ReadFile();
            Setting newCon = new Setting(group, section, key, newValue);
            Boolean found = false;

            foreach (Setting con in settings)
            {
                // Matching uses Setting.CompareTo. The first entry that compares equal gets the
                // new data and keeps its comments.
                if (con.CompareTo(newCon) == 0)
                {
                    con.Data = newValue;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                // An unmatched setting is appended, and the sort places it before the whole file
                // is rewritten.
                settings.Add(newCon);
            }

            settings.Sort();

            WriteFile(settings);
        }
        public String GetSetting(String group, string section, string key, String defaultValue)
        {
            // The default stands when the file is missing or no entry compares equal.
            String settingValue = defaultValue;
            ArrayList settings = ReadFile();
            Setting query = new Setting(group, section, key, defaultValue);
            foreach (Setting set in settings)
            {
                if (set.CompareTo(query) == 0)
                {
                    settingValue = set.Data;
                    break;
                }
            }

            return settingValue;
        }
        #endregion

        #region IService
        /// <summary>
        /// Some data retrieval factories will be connected to a database.
        ///  This will connect and load in the data for the rest of the application.
        /// </summary>
        /// <returns>Whether the factory object was loaded.</returns>
        public Boolean Connect()
        {
            //Nothing to do with .ini files...
            //With other factories this will open a DB connection.
            return true;
        }

        /// <summary>
        /// This clears the memory and any open handles.
        /// </summary>
        public void Disconnect()
        {
            //Nothing to do with .ini files...
            //With other factories this will close a DB connection.
        }
        #endregion
    }
}
