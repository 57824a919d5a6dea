/*
 * Calls clsMain's file routines, clsEncryptAES and MD5Core directly, without going through the
 * pages. SetUp runs first where a test needs it, so passwords.txt already has its header line and
 * App.sActPW holds the password used to encrypt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using Xunit;

namespace PIN_Sentry.Tests
{
    public class RuleTests : clsAppTestBase
    {
        /// <summary>
        /// sNameValues holds names and values alternately and must have an even length, since the
        /// loop reads i + 1.
        /// </summary>
        static clsPassRecord Record(string sDescription, params string[] sNameValues)
        {
            clsPassRecord p = new clsPassRecord { sDescription = sDescription, liDescAndData = new List<clsNameValuePair>() };
            for (int i = 0; i < sNameValues.Length; i += 2)
            {
                p.liDescAndData.Add(new clsNameValuePair { sDesc = sNameValues[i], sData = sNameValues[i + 1] });
            }
            return p;
        }

        [Fact]
        public void RecordLinesSurviveSaveAndLoadAndLinesWithoutSeparatorAreSkipped()
        {
            SetUp("secret", "hint");
            clsMain.SaveRecordToFile(Record("Mail", "User name", "bob", "Password", "", "Notes", "a b"));
            using (StreamWriter sw = new StreamWriter(IsolatedStorageFile.GetUserStoreForApplication().OpenFile("passwords.txt", FileMode.Append)))
            {
                // This line decrypts but has no separator, so loading skips it and Single finds
                // only Mail.
                sw.WriteLine(new clsEncryptAES().Encrypt("no separator", "secret", App.sSalt));
            }
            clsMain.LoadPasswordsFromFile();

            clsPassRecord p = App.liPassRecords.Single();
            Assert.Equal("Mail", p.sDescription);
            // The empty value and the value with a space both survive the round trip, in their
            // original order.
            Assert.Equal(new[] { "User name", "bob", "Password", "", "Notes", "a b" }, p.liDescAndData.SelectMany(nv => new[] { nv.sDesc, nv.sData }));
            Assert.Equal(FileLines()[1], p.sOrigLine);
        }

        [Fact]
        public void DeleteLineKeepsTheOtherLines()
        {
            SetUp("secret", "hint");
            clsMain.SaveRecordToFile(Record("A", "n", "1"));
            clsPassRecord b = Record("B", "n", "2");
            clsMain.SaveRecordToFile(b);
            clsMain.SaveRecordToFile(Record("C", "n", "3"));
            string[] sBefore = FileLines();

            clsMain.DeleteLineFromFile(b.sOrigLine);
            Assert.Equal(new[] { sBefore[0], sBefore[1], sBefore[3] }, FileLines());
        }

        [Fact]
        public void MasterPasswordChangeLeavesOldFileWhenALineCannotBeDecrypted()
        {
            SetUp("secret", "hint");
            clsMain.SaveRecordToFile(Record("A", "n", "1"));
            using (StreamWriter sw = new StreamWriter(IsolatedStorageFile.GetUserStoreForApplication().OpenFile("passwords.txt", FileMode.Append)))
            {
                // A line that can't be decrypted makes the change fail. The file and App.sActPW
                // must be left as they were.
                sw.WriteLine("not base64!");
            }
            string[] sBefore = FileLines();

            Assert.False(clsMain.ChangeMasterPassword("other", "h"));
            Assert.Equal(sBefore, FileLines());
            Assert.Equal("secret", App.sActPW);
        }

        [Fact]
        public void AesDecryptsWhatItEncryptedAndNotWithAnotherPassword()
        {
            clsEncryptAES aes = new clsEncryptAES();
            // The text has non-ASCII letters and the separator, so both pass through encryption
            // intact.
            string sCrypt = aes.Encrypt("Mail.|||.ünïcode.|||.", "pw1", App.sSalt);
            Assert.Equal("Mail.|||.ünïcode.|||.", aes.Decrypt(sCrypt, "pw1", App.sSalt));
            string sOther;
            try
            {
                // A wrong password may throw on padding or give other text. Either outcome passes,
                // as long as the original doesn't come back.
                sOther = aes.Decrypt(sCrypt, "pw2", App.sSalt);
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                sOther = null;
            }
            Assert.NotEqual("Mail.|||.ünïcode.|||.", sOther);
        }

        [Theory]
        [InlineData("", "d41d8cd98f00b204e9800998ecf8427e")]
        [InlineData("abc", "900150983cd24fb0d6963f7d28e17f72")]
        [InlineData("message digest", "f96b697d7cb7938d525a2f31aaf161d0")]
        [InlineData("12345678901234567890123456789012345678901234567890123456789012345678901234567890", "57edf4a22be3c955ac49da2e2107b67a")]
        public void MD5MatchesRfc1321(string sInput, string sDigest)
        {
            // The expected digests are 32 lowercase hex characters. The 80-digit input is longer
            // than one 64-byte MD5 block.
            Assert.Equal(sDigest, MD5Core.GetHashString(sInput));
        }
    }
}
