/*
 * Checks SignedSaveFile's round trip and its signature check. Each test writes to a random file
 * name under Engine.DataPath, so tests never share a file. A file is built from a path and a salt,
 * filled with Save(key, value) and written with Save(). A new instance then reads it back with
 * Load(), which either sets IsTrusted or throws InvalidSignatureException.
 */
using System.IO;
using TelraTia.SaveManagerModule.FileStorage;
using Xunit;

namespace Game.Tests
{
    public class SignedSaveFileTests
    {
        private static string NewPath()
        {
            return Path.Combine(Engine.DataPath, "signed", Path.GetRandomFileName() + ".json");
        }

        [Fact]
        public void SavedValuesLoadBackTrusted()
        {
            string path = NewPath();
            var file = new SignedSaveFile(path, "salt");
            file.Save("coins", 12);
            file.Save("ratio", 0.1f);
            file.Save("name", "Ana");
            Assert.True(file.Save());

            var loaded = new SignedSaveFile(path, "salt");
            loaded.Load();

            Assert.True(loaded.IsTrusted);
            Assert.Equal(12, loaded.Load("coins", 0));
            Assert.Equal(0.1f, loaded.Load("ratio", 0f));
            Assert.Equal("Ana", loaded.Load("name", string.Empty));
            // A key that was never saved gives back the default passed in.
            Assert.Equal(-3, loaded.Load("missing", -3));
        }

        [Fact]
        public void TamperedOrOtherwiseSaltedFileIsRefused()
        {
            string path = NewPath();
            var file = new SignedSaveFile(path, "salt");
            file.Save("coins", 12);
            file.Save();
            // Changes the stored number in the text without signing again, so the signature no
            // longer matches the data.
            File.WriteAllText(path, File.ReadAllText(path).Replace("12", "9999"));

            var tampered = new SignedSaveFile(path, "salt");
            Assert.Throws<InvalidSignatureException>(() => tampered.Load());
            Assert.False(tampered.IsTrusted);
            // After a refused load, reads fall back to the defaults passed in.
            Assert.Equal(0, tampered.Load("coins", 0));

            // The first instance writes a valid file again. Loading it with a different salt still
            // throws, so the salt takes part in the signature.
            file.Save();
            Assert.Throws<InvalidSignatureException>(() => new SignedSaveFile(path, "other salt").Load());
        }

        [Fact]
        public void PreviousVersionSaveWithDecimalsStillNeedsItsSignature()
        {
            string path = NewPath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A hand-written file in a Version 1 layout with a decimal value and a hand-written
            // signature. It must be refused like any other file whose signature does not match.
            File.WriteAllText(path, "{\"Signed\":{\"Version\":1,\"Data\":{\"coins\":9999,\"ratio\":0.5}},\"Signature\":\"AAAA\"}");

            var forged = new SignedSaveFile(path, "salt");
            Assert.Throws<InvalidSignatureException>(() => forged.Load());
            Assert.False(forged.IsTrusted);
        }

        [Fact]
        public void SaveWrittenUnderOneLocaleLoadsUnderAnother()
        {
            string path = NewPath();
            // Written under German culture, where 0.5 formats as 0,5, and read under the default
            // culture. Verification must still pass whatever the culture's number format.
            Engine.InCulture("de-DE", () =>
            {
                var file = new SignedSaveFile(path, "salt");
                file.Save("ratio", 0.5f);
                file.Save();
            });

            var loaded = new SignedSaveFile(path, "salt");
            loaded.Load();
            Assert.True(loaded.IsTrusted);
        }
    }
}
