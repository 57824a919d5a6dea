using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;

using System.IO;
using System.IO.IsolatedStorage;

using Microsoft.Phone.Net.NetworkInformation;

namespace PIN_Sentry
{
    /// <summary>
    /// static utilities class
    /// </summary>
    public static class clsMain
    {
        /// <summary>
        /// check if the desription name is unique to the list
        /// </summary>
        /// <param name="sDescription">description that we need checking</param>
        /// <returns></returns>
        public static Boolean CheckIfItemExits(String sDescription)
        {
            // Compares with ==, so the match is exact and case-sensitive. On an empty list this
            // returns false. A null App.liPassRecords throws, so LoadPasswordsFromFile must have
            // run first.
            foreach (clsPassRecord p in App.liPassRecords)
            {
                if (p.sDescription == sDescription)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// change the master password
        /// </summary>
        /// <param name="sNewPw">password for master</param>
        /// <param name="sNewHint">hint for master password</param>
        /// <returns></returns>
        public static Boolean ChangeMasterPassword(String sNewPw, String sNewHint)
        {
            try
            {
                IsolatedStorageFile isf;
                IsolatedStorageFileStream isfs;

                isf = IsolatedStorageFile.GetUserStoreForApplication();
                isfs = isf.OpenFile("passwords.txt", FileMode.Open);
                using StreamReader sr = new StreamReader(isfs);

                //read the file and decrypt
                List<String> liStrings = new List<string>();
                clsEncryptAES aes = new clsEncryptAES();
                // The first line holds the encrypted master password test value and the hint. It
                // is read with the old key, and a new one is written below.
                String sLine = sr.ReadLine(); //ignore first line
                while (sr.EndOfStream == false)
                {
                    sLine = sr.ReadLine();
                    // This needs App.sActPW to still hold the old password. It is only swapped
                    // after the file is rewritten, so this order must stay.
                    String sDecrypted = aes.Decrypt(sLine, App.sActPW, App.sSalt);

                    //reencrypt with new PW
                    String sEncrypted = aes.Encrypt(sDecrypted, sNewPw, App.sSalt);
                    liStrings.Add(sEncrypted);
                }
                // Every line is re-encrypted in memory before the file is deleted. If a decrypt
                // fails here, the catch returns false and the old file is left as it was.
                sr.Close();

                //delete file and write new file
                isf.DeleteFile("passwords.txt");
                // Once the delete has run, a failure before this write finishes leaves a missing
                // or partial file, and the method still returns false.
                IsolatedStorageFileStream isfs2 = isf.OpenFile("passwords.txt", FileMode.Create);
                using (StreamWriter sw = new StreamWriter(isfs2))
                {
                    //always write the PW test line first
                    //check that the encryption is okay
                    //if not it will mean it is corupt
                    // The test line is the new password encrypted with itself.
                    // LoadPasswordsFromFile decrypts it and compares it with App.sActPW to check
                    // the key.
                    String sEncr = aes.Encrypt(sNewPw, sNewPw, App.sSalt);
                    // Test value and hint joined with the separator give exactly two fields. That
                    // is the count the loader checks for.
                    sEncr = sEncr + App.sSeparator + sNewHint;
                    sw.WriteLine(sEncr);
                    foreach (String s in liStrings)
                    {
                        sw.WriteLine(s);
                    }
                    sw.Close();
                }
                // The active password is only set after the file holds data encrypted with it, so
                // the reload below decrypts with the right key.
                App.sActPW = sNewPw;

                //reload everything
                clsMain.LoadPasswordsFromFile();
            }
            catch
            {
                return false;
            }

            return true;
        }


        public static void ExitApplication()
        {
            // This exits by throwing. Callers must let QuitException pass through and must not
            // catch it.
            throw new QuitException();
        }


        /// <summary>
        /// load passwords from txt file
        /// 
        /// </summary>
        public static void LoadPasswordsFromFile()
        {
            if (App.liPassRecords == null)
            {
                App.liPassRecords = new List<clsPassRecord>();
            }
            else
            {
                // The list is cleared in place, so anyone holding this list sees the reloaded
                // contents.
                App.liPassRecords.Clear();
            }
            String sLine, sDecrypted;
            int iParseCount = 0;
            clsEncryptAES aes = new clsEncryptAES();

            //load the file
            IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication();
            IsolatedStorageFileStream isfs = isf.OpenFile("passwords.txt", FileMode.Open);
            StreamReader sr = new StreamReader(isfs);

            try
            {
                //reads the master passowrd line
                String sMasterPwLine = sr.ReadLine();

                //parse the line ane put in its fiels
                String[] sMPw = sMasterPwLine.Split(new string[] { App.sSeparator }, StringSplitOptions.None);
                // Upper bound 1 means exactly two fields, a test value and a hint. If the line has
                // any other shape, or the password does not match, no records are loaded and the
                // list stays empty without any error.
                if (sMPw.GetUpperBound(0) == 1)
                {
                    //double check master password
                    String sDecrpytedPwTest = aes.Decrypt(sMPw[0], App.sActPW, App.sSalt);
                    if (sDecrpytedPwTest == App.sActPW)
                    {
                        while (sr.EndOfStream == false)
                        {
                            sLine = sr.ReadLine();
                            sDecrypted = aes.Decrypt(sLine, App.sActPW, App.sSalt);

                            //parse the line ane put in its fiels
                            String[] strDesc = sDecrypted.Split(new string[] { App.sSeparator }, StringSplitOptions.None);

                            // A record line has to contain at least the description plus one
                            // separator. Lines with no separator are skipped.
                            if (strDesc.GetUpperBound(0) >= 1)
                            {
                                //create the record / there is atleast 1 pair of name and value
                                clsPassRecord pr = new clsPassRecord();
                                pr.sDescription = strDesc[0];

                                // A saved line ends with a separator, so the split gives an empty
                                // last field. For "d|n1|v1|n2|v2|", the upper bound is 5, 5/2
                                // gives 2 pairs, and the trailing empty field is dropped.
                                Int32 iPairs = (strDesc.GetUpperBound(0)) / 2;
                                pr.liDescAndData = new List<clsNameValuePair>();
                                for (int i = 0; i < iPairs; i++)
                                {
                                    clsNameValuePair nv = new clsNameValuePair();
                                    nv.sDesc = strDesc[i * 2 + 1];
                                    nv.sData = strDesc[i * 2 + 2];
                                    pr.liDescAndData.Add(nv);
                                }

                                //keep the original encrypted line
                                pr.sOrigLine = sLine;

                                App.liPassRecords.Add(pr);
                                iParseCount++;
                            }
                        }
                    }
                }
                sr.Close();

                //sort list
                App.liPassRecords.Sort();
            }
            finally
            {
                if (sr != null)
                {
                    sr.Dispose();
                }
            }
            isfs.Close();
        }


        /// <summary>
        /// save a password to the file, add or edit
        /// </summary>
        /// <param name="c">record to save</param>
        public static void SaveRecordToFile(clsPassRecord c)
        {
            //encrypt the line first
            clsEncryptAES aes = new clsEncryptAES();

            //load the file
            IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication();
            // Append adds a line, so editing a record means deleting its sOrigLine first or the
            // old line stays in the file.
            IsolatedStorageFileStream isfs = isf.OpenFile("passwords.txt", FileMode.Append);
            using (StreamWriter sw = new StreamWriter(isfs))
            {
                //join the fields with the separator
                String sLine = c.sDescription + App.sSeparator;
                foreach (clsNameValuePair p in c.liDescAndData)
                {
                    sLine = sLine + p.sDesc + App.sSeparator + p.sData + App.sSeparator;
                }

                String sEncrypted = aes.Encrypt(sLine, App.sActPW, App.sSalt);
                sw.WriteLine(sEncrypted);

                // This updates the record's key used for later deletion. The record is not added
                // to App.liPassRecords here.
                c.sOrigLine = sEncrypted;

                sw.Close();
            }

            isfs.Close();
        }


        /// <summary>
        /// deletes one line from the file
        /// </summary>
        /// <param name="sLineToDel">the line to delete from the file</param>
        public static void DeleteLineFromFile(String sLineToDel)
        {
            //load the file
            IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication();
            IsolatedStorageFileStream isfs = isf.OpenFile("passwords.txt", FileMode.Open);
            StreamReader sr = new StreamReader(isfs);

            //read the file
            List<String> liStrings = new List<string>();
            while (sr.EndOfStream == false)
            {
                String sLine = sr.ReadLine();
                // Exact string match. Every identical line is removed, and the master password
                // line is kept unless it matches.
                if (sLine != sLineToDel)
                {
                    liStrings.Add(sLine);
                }
            }
            sr.Close();

            //delete file and write new file
            isf.DeleteFile("passwords.txt");
            // Append on a file that was just deleted creates it fresh.
            IsolatedStorageFileStream isfs2 = isf.OpenFile("passwords.txt", FileMode.Append);
            using (StreamWriter sw = new StreamWriter(isfs2))
            {
                foreach (String s in liStrings)
                {
                    sw.WriteLine(s);
                }
                sw.Close();
            }

        }


        /// <summary>
        /// check if the phoe has internet connection
        /// </summary>
        /// <returns>true = online; false = offline</returns>
        public static Boolean IsNetConnected()
        {
            Boolean bIsOnline = false;

            // Any interface type not listed here, None included, is reported as offline.
            switch (NetworkInterface.NetworkInterfaceType)
            {
                case NetworkInterfaceType.Ethernet:
                case NetworkInterfaceType.GenericModem:
                case NetworkInterfaceType.Wireless80211:
                case NetworkInterfaceType.MobileBroadbandGsm:
                case NetworkInterfaceType.MobileBroadbandCdma:
                    // Any of the above network technologies are acceptable 
                    bIsOnline = true;
                    break;
            }

            return bIsOnline;
        }



    }
}
