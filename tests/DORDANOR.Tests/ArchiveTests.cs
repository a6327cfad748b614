using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using DORDANOR.data.files;
using Xunit;

namespace DORDANOR.Tests
{
    public class ArchiveTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "DORDANOR.Tests." + Guid.NewGuid());

        public ArchiveTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // Writes entries the way Storage does in writing mode: .xml deflated, others stored.
        static void Write(DataOutputStream dfos, string name, byte[] data)
        {
            bool xml = name.EndsWith(".xml");
            dfos.PutNextEntry(name, xml);
            // The deflater leaves dfos open, so disposing it flushes the compressed entry while
            // later entries still go into the same archive.
            using (Stream s = xml ? new DeflateStream(dfos, CompressionMode.Compress, true) : (Stream)dfos)
                s.Write(data, 0, data.Length);
        }

        static byte[] Read(DataInputStream dfis, string name)
        {
            Assert.True(dfis.SeekEntry(name, false));
            // The entry's own flag decides whether to inflate, matching the choice Write made from
            // the name.
            using (Stream s = dfis.isEntryDeflated() ? new DeflateStream(dfis, CompressionMode.Decompress, false) : (Stream)dfis)
            using (MemoryStream ms = new MemoryStream())
            {
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }

        [Fact]
        public void WrittenArchiveReadsBackByNameAndFolder()
        {
            byte[] xml = Encoding.UTF8.GetBytes("<course><title>Round trip</title></course>");
            byte[] sound = { 0xFF, 0xFB, 0x90, 0x00, 1, 2, 3 };
            DataOutputStream dfos = new DataOutputStream(dir, false, true);
            dfos.version = "1.2.3";
            Write(dfos, "course.xml", xml);
            Write(dfos, "media\\00001a.mp3", sound);
            // This name uses '/' and a capital letter, while the entry before it uses '\\' and
            // lower case.
            Write(dfos, "Media/00001B.mp3", sound);
            Write(dfos, "item00001.xml", Encoding.UTF8.GetBytes("<item/>"));
            dfos.DisposeArchive();

            DataInputStream dfis = DataInputStream.createInputStream(Path.Combine(dir, DataFile.ARCH_NAME));
            try
            {
                // The writer sets the format itself; the version is the one given above.
                Assert.Equal("2.0", dfis.format);
                Assert.Equal("1.2.3", dfis.version);
                Assert.Equal(4, dfis.getNumEntries());
                Assert.Equal(xml, Read(dfis, "course.xml"));
                // Lookups ignore case and separator: an entry written as "media\\00001a.mp3" is
                // found as "media/00001a.mp3".
                Assert.Equal(sound, Read(dfis, "media/00001a.mp3"));
                Assert.Equal(sound, Read(dfis, "Media\\00001B.mp3"));
                Assert.Equal(sound.Length, dfis.getFileSize("media/00001b.mp3"));
                // A missing entry gives false rather than an exception.
                Assert.False(dfis.SeekEntry("media/00001c.mp3", false));

                // The folder filter goes through the '|' name table.
                dfis.SetEnumFilter("media/");
                List<string> names = new List<string>();
                foreach (DataEntry e in dfis) names.Add(e.name);
                names.Sort();
                // Enumerated names come back in lower case with '/', so "Media/00001B.mp3" is
                // listed as "media/00001b.mp3".
                Assert.Equal(new[] { "media/00001a.mp3", "media/00001b.mp3" }, names);
            }
            finally
            {
                dfis.DisposeArchive();
            }
        }

        [Fact]
        public void EntryReadsToItsEndAfterSeekingBack()
        {
            byte[] data = new byte[20];
            // The values run from 1 to 20, so a read that starts or ends at the wrong byte gives a
            // different array.
            for (int i = 0; i < data.Length; i++) data[i] = (byte)(i + 1);
            DataOutputStream dfos = new DataOutputStream(dir, false, true);
            Write(dfos, "img/a.png", data);
            dfos.DisposeArchive();

            DataInputStream dfis = DataInputStream.createInputStream(Path.Combine(dir, DataFile.ARCH_NAME));
            try
            {
                // As ImageInfo does: peek at the header, step back, then read the whole entry.
                Assert.True(dfis.SeekEntry("img/a.png", false));
                Assert.Equal(8, dfis.Read(new byte[8], 0, 8));
                // This goes back to the entry's first byte; CopyTo must then stop at the entry's
                // end, giving exactly the 20 bytes.
                dfis.Seek(-8, SeekOrigin.Current);
                using (MemoryStream ms = new MemoryStream())
                {
                    dfis.CopyTo(ms);
                    Assert.Equal(data, ms.ToArray());
                }
            }
            finally
            {
                dfis.DisposeArchive();
            }
        }

        [Fact]
        public void OriginalNamesSurviveReopeningTheArchive()
        {
            DataOutputStream dfos = new DataOutputStream(dir, false, true);
            Write(dfos, "course.xml", Encoding.UTF8.GetBytes("<course/>"));
            dfos.DisposeArchive();
            string path = Path.Combine(dir, DataFile.ARCH_NAME);

            using (Storage storage = new Storage())
            {
                storage.openArchive(path);
                storage.setOriginalName("img/a.png", "Holiday.png");
                // Each name is set in its own session, so the second close must keep the name
                // saved by the first.
                storage.closeArchive();

                storage.openArchive(path);
                storage.setOriginalName("img/b.png", "Beach.png");
                storage.closeArchive();

                storage.openArchive(path);
                // The name comes back without its extension: "Holiday.png" gives "Holiday".
                Assert.Equal("Holiday", storage.getOriginalName("img/a.png"));
                Assert.Equal("Beach", storage.getOriginalName("img/b.png"));
                storage.closeArchive();
            }
        }

        [Fact]
        public void PatchesOpenNewestFirstAndSecuredOnesNeedTheirPassword()
        {
            string patches = Path.Combine(dir, "patches");
            Directory.CreateDirectory(patches);
            string[] titles = { "old", "new" };
            for (int i = 0; i < titles.Length; i++)
            {
                DataOutputStream dfos = new DataOutputStream(dir, false, true);
                if (i == 1) dfos.setEncodingPassword("secret", 7);
                Write(dfos, "course.xml", Encoding.UTF8.GetBytes(titles[i]));
                dfos.DisposeArchive();
                // The first patch takes the base name and the second the base name plus "2"; the
                // "2" patch is expected first.
                File.Move(Path.Combine(dir, DataFile.ARCH_NAME), Path.Combine(patches, Smdif.PATCH_BASE_NAME + (i == 0 ? "" : "2")));
            }
            // A file with the backup suffix is not a patch, and it must be neither counted nor
            // opened.
            File.WriteAllText(Path.Combine(patches, Smdif.PATCH_BASE_NAME + Smdif.BAK_SUFFIX), "not a patch");

            string secured = Path.Combine(patches, Smdif.PATCH_BASE_NAME + "2");
            // Only the secured patch is listed, with its product id.
            Assert.Equal(new Dictionary<string, short> { { secured, 7 } }, SmdifManager.GetSmdifProductIds(patches));
            // Opening without the secured patch's password throws.
            Assert.Throws<ArgumentException>(() => new SmdifManager().Open(patches));

            SmdifManager smdifs = new SmdifManager();
            smdifs.Open(patches, new Dictionary<string, string> { { secured, "secret" } });
            try
            {
                Assert.Equal(2, smdifs.Count());
                Assert.True(smdifs.ValidateSecuredPatches());
                List<string> found = new List<string>();
                foreach (Smdif smdif in smdifs) found.Add(Encoding.UTF8.GetString(Read(smdif.Dfis, "course.xml")));
                Assert.Equal(new[] { "new", "old" }, found);
            }
            finally
            {
                smdifs.Close();
            }
        }
    }
}
