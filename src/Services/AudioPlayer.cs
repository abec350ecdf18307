using System;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using NLayer;

namespace OkulZiliProgrami.Services
{
    /// <summary>
    /// Bir ses dosyasını (wav, mp3) çalar; yeni ses öncekini durdurur
    /// </summary>
    public class AudioPlayer
    {
        private IWavePlayer? _output;
        private IDisposable? _reader;

        /// <summary>
        /// Ses hâlâ çalıyor mu?
        /// </summary>
        public bool IsPlaying => _output?.PlaybackState == PlaybackState.Playing;

        /// <summary>
        /// Dosyayı verilen ses seviyesinde (0-1) çal
        /// </summary>
        public void Play(string path, float volume)
        {
            Stop();
            ISampleProvider source;
            if (path.EndsWith(".mp3", StringComparison.OrdinalIgnoreCase))
            {
                var mp3 = new Mp3SampleProvider(path);
                _reader = mp3;
                source = mp3;
            }
            else
            {
                var wav = new WaveFileReader(path);
                _reader = wav;
                source = wav.ToSampleProvider();
            }

            _output = new WaveOutEvent();
            _output.Init(new VolumeSampleProvider(source) { Volume = volume });
            _output.Play();
        }

        /// <summary>
        /// Çalan sesi durdur
        /// </summary>
        public void Stop()
        {
            _output?.Stop();
            _output?.Dispose();
            _output = null;
            _reader?.Dispose();
            _reader = null;
        }

        private class Mp3SampleProvider : ISampleProvider, IDisposable
        {
            private readonly MpegFile _file;

            public Mp3SampleProvider(string path)
            {
                _file = new MpegFile(path);
                WaveFormat = WaveFormat.CreateIeeeFloatWaveFormat(_file.SampleRate, _file.Channels);
            }

            public WaveFormat WaveFormat { get; }

            public int Read(float[] buffer, int offset, int count) => _file.ReadSamples(buffer, offset, count);

            public void Dispose() => _file.Dispose();
        }
    }
}
