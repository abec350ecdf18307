namespace OkulZiliProgrami.Models
{
    /// <summary>
    /// Bir melodi / zil seçeneği
    /// </summary>
    public class MelodyItem
    {
        public string Name { get; set; } // Görünen ad
        public string? Path { get; set; } // Dosya yolu

        public MelodyItem(string name, string? path = null)
        {
            Name = name;
            Path = path;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
