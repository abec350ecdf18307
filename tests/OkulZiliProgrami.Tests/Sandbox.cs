/*
 * Base class for tests that touch the disk, registry, PATH or sound. xUnit creates a new instance
 * for each test, and Dispose puts the captured state back and deletes the folder. Parallel test
 * runs are turned off for the whole assembly because the environment variables, registry value and
 * console writer are shared by the whole process. The helpers read the WAV paths the sound-card
 * stub prints, poll for slow results, and make and measure test WAV files.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using NAudio.Wave;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OkulZiliProgrami.Tests
{
    /// <summary>
    /// Each test gets its own ApplicationData (XDG_CONFIG_HOME) and temp folder; the auto-start value,
    /// PATH and the console are put back afterwards. The console receives the sound-card stand-in's lines.
    /// </summary>
    public abstract class Sandbox : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the saved registry value, PATH
        /// and console writer are the ones from before the test changed anything.
        /// </summary>
        private const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// This is null when the key or value is missing, and Dispose then deletes the value again
        /// instead of writing one.
        /// </summary>
        private readonly object? _autoStart = Registry.CurrentUser.OpenSubKey(RunKeyPath)?.GetValue("OkulZiliProgrami");
        private readonly string? _path = Environment.GetEnvironmentVariable("PATH");
        private readonly TextWriter _console = Console.Out;
        private readonly StringWriter _log = new StringWriter();
        protected readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "okulzili-test-" + Guid.NewGuid().ToString("N"))).FullName;

        protected Sandbox()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
            // The writer is synchronized because the sound stub writes its lines from background
            // playback threads.
            Console.SetOut(TextWriter.Synchronized(_log));
        }

        public void Dispose()
        {
            Console.SetOut(_console);
            // PATH is restored because the shutdown test puts a folder holding a fake shutdown
            // script in front of it.
            Environment.SetEnvironmentVariable("PATH", _path);
            using (var runKey = Registry.CurrentUser.CreateSubKey(RunKeyPath))
            {
                if (_autoStart == null)
                    runKey.DeleteValue("OkulZiliProgrami", false);
                else
                    runKey.SetValue("OkulZiliProgrami", _autoStart);
            }
            Directory.Delete(Folder, true);
        }

        /// <summary>The WAV files the sound-card stand-in wrote, by "started" or "ended".</summary>
        protected string[] Sounds(string state)
        {
            // The mark "] ended: " or "] started: " picks out the stub's lines, and the text after
            // the mark is the WAV path.
            var mark = $"] {state}: ";
            // Locking Console.Out, the synchronized writer set in the constructor, keeps a
            // playback thread from writing into _log while it is being read.
            lock (Console.Out)
                return _log.ToString().Split('\n').Where(l => l.Contains(mark))
                    .Select(l => l.Substring(l.IndexOf(mark) + mark.Length).Trim()).ToArray();
        }

        protected static void WaitFor(Func<bool> condition)
        {
            // This polls up to 100 times at 100 ms, about 10 s. It then checks once more, so a
            // condition met on the last wait still passes.
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        /// <summary>
        /// Writes an 8000 Hz, 16-bit mono sine wave with peak 0.8. For example, 0.3 seconds gives
        /// 2400 samples.
        /// </summary>
        protected string MakeWav(string name, double seconds)
        {
            var path = Path.Combine(Folder, name);
            using var writer = new WaveFileWriter(path, new WaveFormat(8000, 16, 1));
            for (int i = 0; i < 8000 * seconds; i++)
                writer.WriteSample(0.8f * (float)Math.Sin(i * 0.3));
            return path;
        }

        /// <summary>
        /// Returns the largest absolute sample and the length of a WAV file. With the 0.8 peak of
        /// MakeWav, a volume of 0.5 should measure about 0.4.
        /// </summary>
        protected static (float Peak, double Seconds) Measure(string wavPath)
        {
            using var reader = new WaveFileReader(wavPath);
            var samples = reader.ToSampleProvider();
            var buffer = new float[4096];
            float peak = 0;
            int read;
            while ((read = samples.Read(buffer, 0, buffer.Length)) > 0)
                peak = Math.Max(peak, buffer.Take(read).Max(Math.Abs));
            return (peak, reader.TotalTime.TotalSeconds);
        }
    }
}
