/*
 * Remaps or disables Windows keyboard keys by building a registry import file for the "Scancode
 * Map" value under the Keyboard Layout key. Main first checks the key for an existing map and
 * offers to delete it through deleteReg. It then asks how many keys to change and writes the
 * header, followed by one four-byte entry per change taken from the two parallel key tables.
 * Finally it adds the terminator, renames the text file to .reg, starts it, and removes the
 * working folder once the user presses Enter.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Linq;
using System.Diagnostics;
using Change_Keyboard_Keys;

namespace Change_Keyboard_Keys
{
    /// <summary>
    /// Static values shared across Main's steps: the change count set from console input and the
    /// working file path used by both the writers and the later Move.
    /// </summary>
    class uniValues
    {
        //Keyboard inputs
        static public string keyChange;
        static public int keyChangeNumber = 0;

        //Files
        public static string regFile = @"C:\Keyboard Change\ScancodeChange.txt";


        //Registry value
        public static string scanCodeMap = "Scancode Map";
    }
    /// <summary>
    /// The two arrays are parallel, so the name at keys[i] is written as keyValue[i]; adding a key
    /// means inserting at the same index in both. Program is nested here, which lets Main call the
    /// private deleteReg.
    /// </summary>
    class keyArray
    {

        //Keyboard keys
        public static string[] keys = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0",
                                "q", "w", "e", "r", "t", "y", "u", "i", "o", "p",
                                "a", "s", "d", "f", "g", "h", "j", "k", "l",
                                "z", "x", "c", "v", "b", "n", "m",
                                "`", "-", "=", "[", "]", ";", "'", "#", "\\", ",", ".", "/",
                                "num1", "num2", "num3", "num4", "num5", "num6", "num7", "num8", "num9", "num0", "num.", "num-", "num+", "num/", "numenter", "numlock",
                                "tab", "esc", "caps", "lshift", "lctrl", "lwin", "rwin", "lalt", "space", "ralt", "rctrl", "uparrow", "dnarrow", "larrow", "rarrow", "bkspace", "enter", "rshift", "incert", "home", "pgup", "pgdn", "end", "prtsc", "scrlock", "pause", "f1", "f2", "f3", "f4", "f5", "f6", "f7", "f8", "f9", "f10", "f11", "f12", "disable" };

        //Scancode value for key
        public static string[] keyValue = { "02,00,", "03,00,", "04,00,", "05,00,", "06,00,", "07,00,", "08,00,", "09,00,", "0A,00,", "0B,00,", "10,00,", "11,00,", "12,00,", "13,00,", "14,00,", "15,00,", "16,00,", "17,00,", "18,00,", "19,00,", "1E,00,", "1F,00,", "20,00,", "21,00,", "22,00,", "23,00,", "24,00,", "25,00,", "26,00,", "2C,00,", "2D,00,", "2E,00,", "2F,00,", "30,00,", "31,00,", "32,00,", "29,00,", "0C,00,", "0D,00,", "1A,00,", "1B,00,", "27,00,", "28,00,", "2B,00,", "56,00,", "33,00,", "34,00,", "35,00,", "4F,00,", "50,00,", "51,00,", "4B,00,", "4C,00,", "4D,00,", "47,00,", "48,00,", "49,00,", "52,00,", "53,00,", "4A,00,", "4E,00,", "35,E0,", "1C,E0,", "45,00,", "0F,00,", "01,00,", "3A,00,", "2A,00,", "1D,00,", "5B,E0,", "5C,E0,", "38,00,", "39,00,", "38,E0,", "1D,E0,", "48,E0,", "50,E0,", "4B,E0,", "4D,E0,", "0E,00,", "1C,00,", "36,00,", "52,E0,", "47,E0,", "49,E0,", "51,E0,", "4F,E0,", "37,E0,", "46,00,", "45,00,", "3B,00,", "3C,00,", "3D,00,", "3E,00,", "3F,00,", "40,00,", "41,00,", "42,00,", "43,00,", "44,00,", "57,00,", "58,00,", "00,00," };


        /// <summary>
        /// Removes the whole map value, which undoes every remapping at once; it only takes effect
        /// after a restart.
        /// </summary>
        private static void deleteReg()
        {
            // The key is opened writable because DeleteValue needs write access, and LocalMachine
            // writes generally need an elevated process.
            using (RegistryKey checkReg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Keyboard Layout", true))
            {
               
                    checkReg.DeleteValue(uniValues.scanCodeMap);
                
            }
            Console.WriteLine("Close this program and restart for changes to take affect.");
            Console.ReadLine();
        }


        class Program
        {
            /// <summary>
            /// The steps depend on order: the registry check and folder cleanup come first, then
            /// the header, the entries, the terminator, and only then the rename and launch.
            /// </summary>
            static void Main(string[] args)
            {
                //Used to check Windows Registry for key changes
                using (RegistryKey checkReg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Keyboard Layout", true))
                {
                    String[] values = checkReg.GetValueNames();

                    if (Directory.Exists(@"C:\Keyboard Change"))
                    {
                        // Clears any folder left by an earlier run before the new file is written.
                        Directory.Delete(@"C:\Keyboard Change", true);
                    }

                    // Each value name is passed to Contains on the stored "Scancode Map" string.
                    if (values.Any(uniValues.scanCodeMap.Contains))
                    {
                        //This is used to check if the registery contians a scancode already 
                        Console.WriteLine();
                        Console.WriteLine("You already have a scancode implemented, Would you like to undo the changes made? ");
                        Console.WriteLine("Press y or b for yes. To continue without undoing press enter.");
                        // Input is lowercased and trimmed, so " Y " counts as yes. After deleteReg
                        // returns, Main does not exit but carries on to the remapping prompts.
                        String reverseChannel = Console.ReadLine().ToLower().TrimStart().TrimEnd();
                        if (reverseChannel == "y")
                        {
                            keyArray.deleteReg();
                        }
                        else if (reverseChannel == "b")
                        {
                            keyArray.deleteReg();
                        }
                    }
                }
                Console.WriteLine("This console application will reassign/disbale keys by writing in the registry.");
                Console.WriteLine("Please note this will change the function of the whole key e.g. if you disable the 5 key you will also disable %");
                Console.WriteLine();
                Console.WriteLine("[{0}]", string.Join(", ", keyArray.keys));


                Console.Write("How many keys would you like to change? ");
                // The header counts the entries including the closing all-zero one, so this value
                // plus one goes in as one hex byte via ToString("X2"): 2 becomes "03". A count
                // above 254 gives more digits and shifts every later byte.
                uniValues.keyChangeNumber = Convert.ToInt32(Console.ReadLine());
                // The folder must exist before WriteAllText, which does not create directories.
                System.IO.Directory.CreateDirectory(@"C:\Keyboard Change\");

                //File text Used to write to file, this is the initial writing including the number of chnages. This is not checked so if you add a key then remove a key this will malfunction
                File.WriteAllText(uniValues.regFile, "Windows Registry Editor Version 5.00\r\n[HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Control\\Keyboard Layout]\r\n\"Scancode Map\"=hex:00,00,00,00,00,00,00,00," + (uniValues.keyChangeNumber + 1).ToString("X2") + ",00,00,00,");

                
                // Runs keyChangeNumber times; zero or a negative count writes no entries, leaving
                // a header count of "01" followed by only the terminator.
                for (var i = 1; uniValues.keyChangeNumber >= i; i++)
                {

                    Console.WriteLine("Key Change " + i);

                    Console.WriteLine("What key are you changing? ");
                    String userChange = Console.ReadLine().ToLower().TrimStart().TrimEnd();

                    Console.WriteLine("What key are you changing it to? ");
                    String willChange = Console.ReadLine().ToLower().TrimStart().TrimEnd();


                    //Index of the key and the key it is to be changed to
                    var changeIndex = Array.IndexOf(keyArray.keys, userChange);
                    // An unlisted key gives -1 from IndexOf, so the key is asked for again until
                    // it is one from the list.
                    while (changeIndex < 0)
                    {
                        Console.WriteLine("\"" + userChange + "\" is not in the list, what key are you changing? ");
                        userChange = Console.ReadLine().ToLower().TrimStart().TrimEnd();
                        changeIndex = Array.IndexOf(keyArray.keys, userChange);
                    }
                    // The key being changed supplies the second half of the entry.
                    string changeFrom = keyArray.keyValue[changeIndex];

                    var valueIndex = Array.IndexOf(keyArray.keys, willChange);
                    while (valueIndex < 0)
                    {
                        Console.WriteLine("\"" + willChange + "\" is not in the list, what key are you changing it to? ");
                        willChange = Console.ReadLine().ToLower().TrimStart().TrimEnd();
                        valueIndex = Array.IndexOf(keyArray.keys, willChange);
                    }
                    // For example, changing "a" (index 20) to "b" (index 33) gives changeFrom
                    // "1E,00," and willBeKey "30,00,", so the entry is written as "30,00,1E,00,".
                    string willBeKey = keyArray.keyValue[valueIndex];


                    using (StreamWriter sw = File.AppendText(uniValues.regFile))
                    {

                        // In a Scancode Map entry the new code comes before the original one, so
                        // this write order decides which key is remapped to which.
                        sw.Write(willBeKey);
                        sw.Write(changeFrom);
                    }
                }

                using (StreamWriter sw = File.AppendText(uniValues.regFile))
                {
                    // This closes the list with a four-byte zero entry, which the header count
                    // includes. There is no trailing comma because it is the last byte of the hex
                    // list.
                    sw.Write("00,00,00,00");
                }

                System.IO.Directory.CreateDirectory(@"C:\Keyboard Change\Change");
                // The rename gives the file a .reg extension, which decides how Process.Start
                // opens it.
                System.IO.File.Move(uniValues.regFile, @"C:\Keyboard Change\Change\ScancodeChange.reg");

                Process.Start(@"C:\Keyboard Change\Change\ScancodeChange.reg");

                Console.WriteLine("To finish the procress press any key on this console and restart the computer.");
                Console.ReadLine();

                // Runs only after the user presses Enter, so the .reg file remains available while
                // it is being imported.
                System.IO.Directory.Delete(@"C:\Keyboard Change", true);
            }
        }
    }
}
