/*
 * Writes one string value under HKEY_LOCAL_MACHINE from exactly three command-line arguments (key
 * path, value name, value data), after trimming each and stripping one pair of outer quotes. Every
 * exception is swallowed, so the program ends with no report whether or not the write happened.
 */
using System;
using Microsoft.Win32;

namespace PelsaRixRegistration
{
	static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{

            try
            {

                WriteToLocalMachineOfRegistry(args);
                
            }
            catch
            {
                // do nothing
            }


            
		}



        private static void WriteToLocalMachineOfRegistry(string[] args)
        {

            // Any other argument count, including none, writes nothing.
            if ((args != null) && (args.Length == 3))
            {

                string registryKey = RemoveOutermostDoubleQuotesAndTrim(args[0]);
                string registryName = RemoveOutermostDoubleQuotesAndTrim(args[1]);
                string registryValue = RemoveOutermostDoubleQuotesAndTrim(args[2]);

                WriteRegistrationCodeToRegistry(registryKey, registryName, registryValue); // write registration code to the registry

            }
            
            return; // all done


        }



        private static void WriteRegistrationCodeToRegistry(string registryKey, string registryName, string registryValue)
        {

            RegistryKey nextRegKeyToWrite = null;
            try
            {

                // CreateSubKey opens the key or creates any missing path; without rights to
                // LocalMachine it throws, and the catch below hides that.
                nextRegKeyToWrite = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(registryKey);

                if (nextRegKeyToWrite != null)
                {
                    // A string argument is stored as a REG_SZ value, replacing any existing value
                    // of that name.
                    nextRegKeyToWrite.SetValue(registryName, registryValue);
                }
               
            }
            catch
            {

                // do nothing

            }
            finally
            {

                if (nextRegKeyToWrite != null)
                {
                    // Closing in finally releases the handle even when SetValue throws.
                    nextRegKeyToWrite.Close();
                }

               
            }


        }





        private static string RemoveOutermostDoubleQuotesAndTrim(string s)
        {
            s = s.Trim();
            int len = s.Length; // find the length, only once

            // Example: "  \"Foo\" " trims to "\"Foo\"" and becomes "Foo"; a lone quote (length 1)
            // is kept.
            if ((len >= 2) && (s[0] == '\"') && (s[len - 1] == '\"'))
            {
                s = s.Substring(1, len - 2);
            }

            // Trimming again drops spaces that were inside the quotes, so "\" a \"" becomes "a".
            return s.Trim();
        }
        
		
	}
}
