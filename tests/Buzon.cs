using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

/// <summary>The local SMTP receiver of the mail tests: aiosmtpd on 127.0.0.1:25.</summary>
public static class Buzon
{
    /// <summary>Runs the receiver while p_act sends; returns the one message that arrived.</summary>
    public static string Recibir(Action p_act)
    {
        string buzon = Path.Combine(Path.GetTempPath(), "buzon" + Guid.NewGuid().ToString("N"));
        Process smtp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox " + buzon) { UseShellExecute = false });
        try
        {
            for (int i = 0; ; i++)
                try { new TcpClient("127.0.0.1", 25).Close(); break; } catch (SocketException) when (i < 100) { Thread.Sleep(100); }
            p_act();
            return File.ReadAllText(Directory.GetFiles(Path.Combine(buzon, "new")).Single());
        }
        finally { smtp.Kill(); smtp.WaitForExit(); Directory.Delete(buzon, true); }
    }
}
