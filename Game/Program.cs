using System;
using System.IO;
using Game;
using StandIn;

// The start: keeps PlayerPrefs in the user's data folder, loads the menu scene and carries out the
// typed commands until the input ends.
Host.PrefsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DualBowling", "PlayerPrefs.txt");
Scenes.Start();
Console.WriteLine("Commands: click NAME, slide NAME VALUE, key A|L|Escape, wait SECONDS, focus off|on, show");
Console.Write(Commands.Show());
string line;
while ((line = Console.ReadLine()) != null)
{
    try
    {
        Console.Write(Commands.Execute(line));
    }
    catch (Exception e)
    {
        Console.Error.WriteLine(e);
    }
}
