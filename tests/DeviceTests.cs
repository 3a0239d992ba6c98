/*
 * Tests zetaespio against the PhoneDevice program over a socat pair of pseudo-terminals in a
 * temporary directory. Each test gets its own directory, ports and process list; Dispose closes
 * the port, kills every started process and deletes the directory.
 */
using System.Collections;
using System.Diagnostics;
using zetaEspIO;
using Xunit;

// Pairs two serial ports with socat; the device's stand-in, when a test starts it, holds one.
public class DeviceTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test has its own directory.
    /// </summary>
    readonly string dir = Directory.CreateTempSubdirectory("zeta").FullName;
    readonly List<Process> started = new List<Process>();
    readonly zetaespio zeta = new zetaespio();

    Process Start(string file, string arguments)
    {
        Process process = Process.Start(new ProcessStartInfo(file, arguments) { RedirectStandardOutput = true })!;
        started.Add(process);
        return process;
    }

    string PairPorts()
    {
        Start("socat", $"pty,raw,echo=0,link={dir}/dev pty,raw,echo=0,link={dir}/app");
        // Waits at most 50 × 100 ms, that is 5 seconds, for socat to create the link.
        for (int i = 0; i < 50 && !File.Exists(dir + "/app"); i++)
        {
            Thread.Sleep(100);
        }
        return dir + "/app";
    }

    [Fact]
    public void WrittenEntriesComeBackFromTheDevice()
    {
        string port = PairPorts();
        Process device = Start("dotnet", $"{AppContext.BaseDirectory}PhoneDevice.dll {dir}/dev");
        // Waiting for the "device on" line makes sure the device has opened its port before
        // anything is written.
        Assert.StartsWith("device on", device.StandardOutput.ReadLine());
        zeta.openPort(port);
        ArrayList rows = new ArrayList { Rows.LongJapaneseEntry(), Rows.Entry("B", "ﾋﾞｰ", "", "10", 0, "0123", "OTHER") };

        Assert.True(zeta.writeUserInfo(rows));
        ArrayList read = zeta.readUserInfo();

        Assert.Equal(2, read.Count);
        // Rows.Parsed is needed because the group comes back as an int.
        Assert.Equal(Rows.Parsed((ArrayList)rows[0]), ((ArrayList)read[0]).ToArray());
        Assert.Equal(Rows.Parsed((ArrayList)rows[1]), ((ArrayList)read[1]).ToArray());
    }

    [Fact]
    public void ReadWhenNothingAnswersTimesOut()
    {
        // Nothing listens on the other end, so the read has to time out.
        zeta.openPort(PairPorts());
        Assert.Throws<TimeoutException>(() => zeta.readUserInfo());
    }

    public void Dispose()
    {
        zeta.closePort();
        foreach (Process process in started)
        {
            process.Kill();
        }
        Directory.Delete(dir, true);
    }
}
