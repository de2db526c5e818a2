/*
 * Checks two payload steps: the runtime archive embedded in the exe must unzip with progress
 * reports, and a file held open elsewhere must still hash. The first test copies the archive out
 * of the assembly's WPF resource set into a temp folder and then unzips it there. The second test
 * hashes a file while another read handle is open on it.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Threading.Tasks;
using Xunit;

namespace Installer.NET.Tests
{
    public class InstallPayloadTests
    {
        [Fact]
        public async Task EmbeddedRuntimeArchiveUnzipsEveryEntryWithProgress()
        {
            Param param = new Param();
            InitConfig.Init(param);
            string workDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(workDir);
            string zipPath = Path.Combine(workDir, param[CommonKey.KEY_runtimeName]);
            // The exe holds both payload files as WPF resources under the names config.json gives.
            var resourceNames = new List<string>();
            using (var reader = new ResourceReader(typeof(FileUtil).Assembly.GetManifestResourceStream("Installer.NET.g.resources")))
            {
                foreach (DictionaryEntry entry in reader)
                {
                    resourceNames.Add((string)entry.Key);
                    // Keys in the .g.resources set are lowercase, so the Resources/ path built
                    // from config.json is lowercased before it is compared.
                    if (((string)entry.Key).Equals(("Resources/" + param[CommonKey.KEY_runtimeName]).ToLowerInvariant()))
                    {
                        using (var target = File.Create(zipPath))
                        {
                            ((Stream)entry.Value).CopyTo(target);
                        }
                    }
                }
            }
            Assert.Contains(("Resources/" + param[CommonKey.KEY_sourceLauncherName]).ToLowerInvariant(), resourceNames);

            var progress = new List<string>();
            bool unzipped = await FileUtil.UnZipFile(zipPath, workDir, (current, total) => progress.Add(current + "/" + total));

            Assert.True(unzipped);
            Assert.True(File.Exists(Path.Combine(workDir, "runtime.txt")));
            Assert.True(File.Exists(Path.Combine(workDir, "runtime", "version.txt")));
            // Progress comes as current/total for each entry, so an archive of two entries gives
            // 1/2 and then 2/2.
            Assert.Equal(new[] { "1/2", "2/2" }, progress);
            // A missing archive yields false rather than an exception.
            Assert.False(await FileUtil.UnZipFile(Path.Combine(workDir, "missing.zip"), workDir, (current, total) => { }));
        }

        [Fact]
        public void HashesAFileThatIsOpenElsewhereForReading()
        {
            string filePath = Path.GetTempFileName();
            File.WriteAllText(filePath, "abc");
            // This handle shares read access, so the hash passes only if GetMD5HashFromFile opens
            // the file without asking for exclusive access.
            using (new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.Equal("900150983cd24fb0d6963f7d28e17f72", FileUtil.GetMD5HashFromFile(filePath));
            }
        }
    }
}
