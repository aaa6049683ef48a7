/*
 * Finds the file extensions registered under HKEY_CLASSES_ROOT and, for each one, follows the
 * extension key's default value to a program id whose DefaultIcon and description become a
 * FileConnectedIcon. Both lookups are lazy LINQ queries, so the registry is read while the caller
 * iterates, and read again on every new enumeration. Each History method opens its own short-lived
 * Fdic2Container, so no context or tracked entity outlives a call. FileConnectedIcon.SaveChanges
 * uses AddHistory to record each icon change, and GetHistory returns the newest entries first.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using System;
using System.Data.Entity;
using System.Linq;

namespace Fdic2
{
    public class FileDefualtIcons
    {
        public static IEnumerable<string> GetFileExtensions()
        {
            // GetSubKeyNames runs when the query is built, and the filters run when it is
            // enumerated. Only names that start with a dot are kept, the bare "." and the .ico and
            // .exe entries are skipped, and the dot is stripped, so ".txt" yields "txt".
            var exts = 
                from string keyName in Registry.ClassesRoot.GetSubKeyNames()
                where keyName != "." && keyName.StartsWith(".")
                where keyName != ".ico" && keyName != ".exe"
                select keyName.Substring(1);
            return exts;
        }

        public static IEnumerable<FileConnectedIcon> GetFileConnectedIcon(IEnumerable<string> extensions)
        {
            // Opens the extension key (adding the dot back) and returns its default value as the
            // program id, or null when the key has no values or no default value; the key is
            // closed in finally on every path.
            Func<string, string> getPrgramName = ext =>
            {
                RegistryKey key = null;
                try
                {
                    key = Registry.ClassesRoot.OpenSubKey("." + ext);
                    if (key.ValueCount > 0)
                    {
                        var objPrgName = key.GetValue(string.Empty);
                        if (objPrgName != null)
                        {
                            return objPrgName.ToString();
                        }
                    }
                    return null;
                }
                finally
                {
                    if (key != null)
                    {
                        key.Close();
                        key = null;
                    }
                }
            };

            // Returns (DefaultIcon text, description) for a program id, or null when the program
            // key or its DefaultIcon value is missing or blank.
            Func<string, Tuple<string, string>> getDefaultIconAndExplanation = programName =>
            {
                RegistryKey key = null;
                try
                {
                    key = Registry.ClassesRoot.OpenSubKey(programName);
                    if (key != null)
                    {
                        string explanation = string.Empty;
                        if (key.ValueCount > 0)
                        {
                            var obj = key.GetValue(string.Empty);
                            if (obj != null)
                            {
                                explanation = obj.ToString();
                            }
                        }

                        RegistryKey keyDefaultIcon = null;
                        try
                        {
                            keyDefaultIcon = key.OpenSubKey("DefaultIcon", false);
                            if (keyDefaultIcon != null)
                            {
                                if (keyDefaultIcon.ValueCount > 0)
                                {
                                    var obj = keyDefaultIcon.GetValue(string.Empty);
                                    if (obj != null && !string.IsNullOrWhiteSpace(obj.ToString()))
                                    {
                                        return Tuple.Create(obj.ToString(), explanation);
                                    }
                                }
                            }
                        }
                        finally
                        {
                            if (keyDefaultIcon != null)
                            {
                                keyDefaultIcon.Close();
                                keyDefaultIcon = null;
                            }
                        }
                    }
                }
                finally
                {
                    if (key != null)
                    {
                        key.Close();
                        key = null;
                    }
                }
                return null;
            };

            // An extension with no program id, or whose program has no usable DefaultIcon, is
            // dropped by the where clauses instead of being returned with empty fields.
            var fileConnectedIcons =
                from ext in extensions
                let programName = getPrgramName(ext)
                where programName != null
                let defaultIconAndExplanation = getDefaultIconAndExplanation(programName)
                where defaultIconAndExplanation != null
                let fileIconFileNameAndIndex = FileConnectedIcon.DefaultIconTextToIconFileNameAndIndex(defaultIconAndExplanation.Item1)
                select new FileConnectedIcon
                {
                    // When the program key has no description, the explanation falls back to the
                    // extension followed by a fixed suffix.
                    Extension = ext,
                    IconFileName = fileIconFileNameAndIndex.Item1,
                    IconIndex = fileIconFileNameAndIndex.Item2,
                    ProgramName = programName,
                    ProgramExplanation = (string.IsNullOrWhiteSpace(defaultIconAndExplanation.Item2) ? ext + " ファイル" : defaultIconAndExplanation.Item2)
                };
            return fileConnectedIcons;
        }

        public static void ClearHistory(string extension)
        {
            using (var db = new Fdic2Container())
            {
                // All History rows for the extension are marked for removal in memory and deleted
                // together by the single SaveChanges call; if none match, nothing is written.
                var histories = from h in db.Histories where h.Extension == extension select h;
                foreach (var history in histories)
                {
                    db.Histories.Remove(history);
                }
                db.SaveChanges();
            }
        }

        public static void AddHistory(string extension, string iconFileName, int iconIndex)
        {
            using (var db = new Fdic2Container())
            {
                // UpdateDate is stored in local time, and GetHistory orders by it.
                db.Histories.Add(new History { Extension = extension, IconFileName = iconFileName, IconIndex = iconIndex, UpdateDate = DateTime.Now });
                db.SaveChanges();
            }
        }

        public static IEnumerable<History> GetHistory(string extension)
        {
            using (var db = new Fdic2Container())
            {
                // ToList runs the query before the context is disposed; a deferred query returned
                // from here would fail when enumerated after the using block.
                var histories = (from h in db.Histories where h.Extension == extension
                                orderby h.UpdateDate descending
                                 select h).ToList();
                return histories;
            }
        }
    }
}
