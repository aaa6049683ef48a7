/*
 * Checks how file types registered under HKEY_CLASSES_ROOT are read back as icons, how DefaultIcon
 * text converts to and from a file name and index, and that saving fails without writing when keys
 * are missing. AddType builds each type's extension key, program key and optional DefaultIcon
 * subkey.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace Fdic2.Tests
{
    public class FileDefualtIconsTests
    {
        static FileDefualtIconsTests()
        {
            // Mono keeps its registry in files; a fresh folder keeps the machine's registry untouched.
            var registryPath = Path.Combine(Path.GetTempPath(), "Fdic2.Tests." + Guid.NewGuid().ToString("N"));
            // Set in the static constructor, so it is in place before any test here creates or
            // opens a key.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registryPath);
        }

        private static void AddType(string extension, string programName, string explanation, string defaultIcon)
        {
            using (var keyExtension = Registry.ClassesRoot.CreateSubKey(extension))
            {
                // A null program name leaves the extension key with no default value and no
                // program key, which is the ".fdicc" case.
                if (programName == null)
                {
                    return;
                }
                keyExtension.SetValue(string.Empty, programName);
            }
            using (var keyProgram = Registry.ClassesRoot.CreateSubKey(programName))
            {
                keyProgram.SetValue(string.Empty, explanation);
                if (defaultIcon != null)
                {
                    using (var keyDefaultIcon = keyProgram.CreateSubKey("DefaultIcon"))
                    {
                        keyDefaultIcon.SetValue(string.Empty, defaultIcon);
                    }
                }
            }
        }

        [Fact]
        public void GetFileConnectedIcon_ListsTypesWithProgramAndIcon()
        {
            AddType(".fdica", "Fdic2Test.A", "A 文書", @"C:\icons\a.dll,-4");
            AddType(".fdicb", "Fdic2Test.B", " ", "b.ico");
            AddType(".fdicc", null, null, null);
            AddType(".fdicd", "Fdic2Test.D", "D 文書", null);
            AddType(".fdice", "Fdic2Test.E", "E 文書", "");
            AddType(".ico", "Fdic2Test.Ico", "アイコン", "ico.dll,1");
            AddType(".exe", "Fdic2Test.Exe", "アプリケーション", "exe.dll,2");

            // Sorting by extension gives the assertions a fixed order whatever order the registry
            // returns.
            var icons = FileDefualtIcons.GetFileConnectedIcon(FileDefualtIcons.GetFileExtensions()).OrderBy(i => i.Extension).ToList();

            // Only these two are expected: the types with no program, no DefaultIcon key, an empty
            // icon text, and the ".ico" and ".exe" types all drop out.
            Assert.Equal(new[] { "fdica", "fdicb" }, icons.Select(i => i.Extension));
            Assert.Equal("Fdic2Test.A", icons[0].ProgramName);
            Assert.Equal("A 文書", icons[0].ProgramExplanation);
            // "C:\icons\a.dll,-4" splits at the comma into this file name and the index -4 checked
            // next.
            Assert.Equal(@"C:\icons\a.dll", icons[0].IconFileName);
            Assert.Equal(-4, icons[0].IconIndex);
            // A blank explanation of " " is expected to become the extension followed by " ファイル".
            Assert.Equal("fdicb ファイル", icons[1].ProgramExplanation);
            Assert.Equal("b.ico", icons[1].IconFileName);
            Assert.Equal(0, icons[1].IconIndex);
        }

        [Fact]
        public void DefaultIconText_ConvertsBothWays()
        {
            Assert.Equal("shell32.dll,-4", FileConnectedIcon.IconFileNameAndIndexToDefaultIconText("shell32.dll", -4));
            Assert.Equal(Tuple.Create("shell32.dll", -4), FileConnectedIcon.DefaultIconTextToIconFileNameAndIndex("shell32.dll,-4"));
            Assert.Equal(Tuple.Create("notepad.exe", 0), FileConnectedIcon.DefaultIconTextToIconFileNameAndIndex("notepad.exe"));
            // An index part that is not a number, as "x", yields 0 while the file name is kept.
            Assert.Equal(Tuple.Create("shell32.dll", 0), FileConnectedIcon.DefaultIconTextToIconFileNameAndIndex("shell32.dll,x"));
            Assert.Throws<ArgumentNullException>(() => FileConnectedIcon.DefaultIconTextToIconFileNameAndIndex(" "));
        }

        [Fact]
        public void SaveChanges_WithoutProgramOrDefaultIconKey_ThrowsAndWritesNothing()
        {
            var noProgram = new FileConnectedIcon { Extension = "fdicx", ProgramName = "Fdic2Test.Missing", IconFileName = "x.dll", IconIndex = 1 };
            Assert.Throws<InvalidOperationException>(() => noProgram.SaveChanges());
            // A failed save must not create the program key as a side effect.
            Assert.Null(Registry.ClassesRoot.OpenSubKey("Fdic2Test.Missing"));

            Registry.ClassesRoot.CreateSubKey("Fdic2Test.NoIcon").Close();
            var noDefaultIcon = new FileConnectedIcon { Extension = "fdicy", ProgramName = "Fdic2Test.NoIcon", IconFileName = "y.dll", IconIndex = 2 };
            Assert.Throws<InvalidOperationException>(() => noDefaultIcon.SaveChanges());
            using (var keyProgram = Registry.ClassesRoot.OpenSubKey("Fdic2Test.NoIcon"))
            {
                // The DefaultIcon subkey must still be absent after the failed save.
                Assert.Empty(keyProgram.GetSubKeyNames());
            }
        }
    }
}
