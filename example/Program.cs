// Plays Office and a host add-in: installs the converter stand-in, starts the ribbon of the host
// named first, clicks each control ID that follows and prints the ribbon afterwards.
using System;
using System.IO;
using AddinRibbon;
using AddinRibbon.Example;

if (args.Length == 0 || !(args[0] == "word" || args[0] == "excel" || args[0] == "powerpoint"))
{
    Console.WriteLine("usage: word|excel|powerpoint [control ID to click]...");
    return 1;
}

// The installer's part: the converter in place and the settings folder created.
Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Ribbon.BrewerConverterExe)));
File.Copy(Path.Combine(AppContext.BaseDirectory, Path.GetFileName(Ribbon.BrewerConverterExe)), Ribbon.BrewerConverterExe, true);
File.SetUnixFileMode(Ribbon.BrewerConverterExe, (UnixFileMode)Convert.ToInt32("755", 8));
Directory.CreateDirectory(Path.GetDirectoryName(SettingsReader.GlobalPath));
long LogStart = File.Exists(QuickLogger.LogFile) ? new FileInfo(QuickLogger.LogFile).Length : 0;

HostAddIn AddIn = args[0] == "word" ? new WordHostAddIn() : args[0] == "excel" ? new ExcelHostAddIn() : new PowerPointHostAddIn();
Office Office = new Office(AddIn.Ribbon, AddIn is WordHostAddIn);
// Word's own mail-merge command, once it runs, makes the letters ready to merge.
Office.BuiltInCommand = Id => ((WordHostAddIn)AddIn).MailMergeReady = true;
AddIn.Ribbon.ActivateTab();
Console.WriteLine("office: active tab " + Office.ActiveTab);
foreach (string Id in args[1..])
{
    Console.WriteLine("click " + Id);
    Office.Click(Id);
}

Console.WriteLine();
Office.Show().ForEach(Console.WriteLine);
Console.WriteLine();
Console.WriteLine("settings file " + SettingsReader.GlobalPath + ":");
Console.WriteLine(File.Exists(SettingsReader.GlobalPath) ? File.ReadAllText(SettingsReader.GlobalPath) : "(none)");
using (FileStream Log = new FileStream(QuickLogger.LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
{
    Log.Seek(LogStart, SeekOrigin.Begin);
    Console.WriteLine("add-in log " + QuickLogger.LogFile + ":");
    Console.Write(new StreamReader(Log).ReadToEnd());
}
return 0;
