namespace WatchFace
{
    /// <summary>
    /// One gallery entry: the label drawn on the tile and its thumbnail.
    /// </summary>
    public class images
    {
        public string index { get; set; }
        public string imagePath { get; set; }
    }
}
