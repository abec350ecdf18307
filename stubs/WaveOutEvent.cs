// Stand-in for NAudio.WinMM's WaveOutEvent, the sound card through Windows' winmm.dll, which Mono lacks.
// Compiled in only off Windows (see src/OkulZiliProgrami.csproj): it "plays" a sound by reading it at the
// pace of real time on a background thread and writing it to a WAV file in the temp folder.
using System;
using System.IO;
using System.Threading;

namespace NAudio.Wave
{
    public class WaveOutEvent : IWavePlayer
    {
        private IWaveProvider? _source;
        private Thread? _thread;
        private volatile bool _stopRequested;
        private volatile PlaybackState _state = PlaybackState.Stopped;

        /// <summary>
        /// Volume is only stored here; NAudio's WaveOutEvent sets the output device's volume with
        /// it.
        /// </summary>
        public float Volume { get; set; } = 1f;
        public PlaybackState PlaybackState => _state;
        public WaveFormat OutputWaveFormat => _source!.WaveFormat;
        public event EventHandler<StoppedEventArgs>? PlaybackStopped;

        public void Init(IWaveProvider waveProvider)
        {
            _source = waveProvider;
        }

        public void Play()
        {
            if (_state == PlaybackState.Playing)
                return;
            _stopRequested = false;
            _state = PlaybackState.Playing;
            _thread = new Thread(Run) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>
        /// Pause here stops as Stop does, so PlaybackState never becomes Paused and a later Play
        /// starts a new thread and WAV file; NAudio's WaveOutEvent pauses and resumes in place.
        /// </summary>
        public void Pause()
        {
            Stop();
        }

        public void Stop()
        {
            _stopRequested = true;
            if (_thread != null && _thread != Thread.CurrentThread)
                _thread.Join();
        }

        public void Dispose()
        {
            Stop();
        }

        private void Run()
        {
            var format = _source!.WaveFormat;
            var path = Path.Combine(Path.GetTempPath(), $"okulzili-sound-{Guid.NewGuid():N}.wav");
            Exception? error = null;
            Console.WriteLine($"[WaveOutEvent stand-in] started: {path}");
            try
            {
                using var writer = new WaveFileWriter(path, format);
                var buffer = new byte[format.BlockAlign * Math.Max(1, format.SampleRate / 10)];
                var started = DateTime.UtcNow;
                int read;
                while (!_stopRequested && (read = _source.Read(buffer, 0, buffer.Length)) > 0)
                {
                    writer.Write(buffer, 0, read);
                    var ahead = writer.TotalTime - (DateTime.UtcNow - started);
                    if (ahead > TimeSpan.Zero)
                        Thread.Sleep(ahead);
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }
            _state = PlaybackState.Stopped;
            Console.WriteLine($"[WaveOutEvent stand-in] ended: {path}");
            PlaybackStopped?.Invoke(this, new StoppedEventArgs(error));
        }
    }
}
