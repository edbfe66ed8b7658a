// Runs the game as a player does: the console player in its own process, fed typed commands,
// against the game-server stand-in started here on a loopback port. A "device" is a data folder
// (PlayerPrefs and downloads), so two runs on one device share the saved login.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

public static class Play
{
    static readonly Lazy<GameServer.Server> server = new Lazy<GameServer.Server>(() => GameServer.Server.Start(FreePort()));
    public static GameServer.Server Server { get { return server.Value; } }

    public static string NewDevice() { return Directory.CreateTempSubdirectory("device").FullName; }

    /// <summary>A device whose guest player has created a character, so a start reaches the lobby.</summary>
    public static string NewPlayer(IDictionary<string, string> env = null)
    {
        string device = NewDevice();
        Run(device, env, "press Panel_Intro.Click_TapToPlay", "press Panel_Login.Click_GuestLogin", "wait 1",
            "press Panel_SelectCharacter.Click_Character0", "type Panel_SelectCharacter.inputName P" + Guid.NewGuid().ToString("N").Substring(0, 8),
            "press Panel_SelectCharacter.Click_VerifyName", "press Panel_MessageDialog.Click_OK", "press Panel_SelectCharacter.Click_Complete",
            "wait 6", "press Panel_MessageDialog.Click_OK", "wait 1");
        return device;
    }

    public static string Run(string device, params string[] commands) { return Run(device, null, commands); }

    public static string Run(string device, IDictionary<string, string> env, params string[] commands) { return Run(device, env, (object[])commands); }

    /// <summary>Steps are commands, or actions run once every command before them has been carried out.</summary>
    public static string Run(string device, IDictionary<string, string> env, params object[] steps)
    {
        var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
        };
        psi.Environment["GAME_SERVER_URL"] = Server.BaseUrl + "jungle/api/";
        psi.Environment["GAME_DATA_DIR"] = device;
        psi.Environment["LANG"] = "C.UTF-8";
        if (env != null) foreach (var pair in env) psi.Environment[pair.Key] = pair.Value;
        using (Process p = Process.Start(psi))
        {
            var log = p.StandardError.ReadToEndAsync();
            var screen = new System.Text.StringBuilder();
            foreach (object step in steps)
            {
                if (step is Action action)
                {
                    p.StandardInput.WriteLine("sync");
                    p.StandardInput.Flush();
                    for (string line = p.StandardOutput.ReadLine(); line != null && line != "unknown command: sync"; line = p.StandardOutput.ReadLine())
                        screen.AppendLine(line);
                    action();
                }
                else p.StandardInput.WriteLine(step);
            }
            p.StandardInput.Write("quit\n");
            p.StandardInput.Close();
            screen.Append(p.StandardOutput.ReadToEnd());
            p.WaitForExit();
            File.WriteAllText(Path.Combine(device, "last-log.txt"), log.Result);
            return screen.ToString();
        }
    }

    public static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}
