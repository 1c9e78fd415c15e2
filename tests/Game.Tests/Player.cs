using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Runs the example as a player would: a fresh process per play, with its own save folder (the
/// PlayerPrefs file) and working folder, commands typed on standard input.
/// </summary>
public sealed class Player : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public Player() { Directory.CreateDirectory(Dir); }

    /// <summary>Writes the save the game starts from: "i KEY NUMBER;s KEY TEXT;...", as the PlayerPrefs stand-in keeps it.</summary>
    public void Save(string prefs) => File.WriteAllText(Path.Combine(Dir, "PlayerPrefs.txt"), prefs.Replace(";", "\n").Replace(" ", "\t") + "\n");

    /// <summary>Boots the example with the given options, types the commands and returns what it printed.</summary>
    public string Play(string commands, params string[] args) => Play(commands, null, args);

    /// <summary>
    /// Plays in two turns, as a player who reads the screen: types the first commands, then what
    /// <paramref name="then"/> makes of what they printed (a "wait 0" marks the turn).
    /// </summary>
    public string Play(string commands, Func<string, string> then, params string[] args)
    {
        var psi = new ProcessStartInfo("dotnet") { WorkingDirectory = Dir, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "example.dll"));
        foreach (string a in args) psi.ArgumentList.Add(a);
        psi.Environment["UNITY_PERSISTENT_DATA_PATH"] = Dir;
        using Process p = Process.Start(psi);
        var err = p.StandardError.ReadToEndAsync();
        string output = "";
        if (then != null)
        {
            p.StandardInput.Write(commands.Replace(";", "\n") + "\nwait 0\n");
            p.StandardInput.Flush();
            for (string line; (line = p.StandardOutput.ReadLine()) != null && line != "> wait 0";) output += line + "\n";
            commands = then(output);
            output += "> wait 0\n";
        }
        p.StandardInput.Write(commands.Replace(";", "\n") + "\n");
        p.StandardInput.Close();
        output += p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        Assert.DoesNotContain("exception:", output);
        Assert.Equal("", err.Result);
        return output;
    }

    /// <summary>The text the first such command printed, up to the next command's echo.</summary>
    public static string After(string output, string command)
    {
        int at = output.IndexOf("> " + command + "\n", StringComparison.Ordinal);
        Assert.True(at >= 0, "no command " + command);
        string rest = output.Substring(at + command.Length + 3);
        int next = ("\n" + rest).IndexOf("\n> ", StringComparison.Ordinal);
        return next < 0 ? rest : rest.Substring(0, next);
    }

    /// <summary>The line `show` printed for an object (NAME, or NAME#N).</summary>
    public static string Line(string output, string name) =>
        output.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l == name || l.StartsWith(name + " ")) ?? "";

    public void Dispose() { try { Directory.Delete(Dir, true); } catch (IOException) { } }
}
