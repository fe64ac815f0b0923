namespace cyreria
{
    /// <summary>
    /// Embed code of a scan page.
    /// </summary>
    public static class formEmbed
    {
        /// <summary>
        /// The iframe that shows the page at url, e.g. 400x370 for a single scan, 850x370 for a pair.
        /// </summary>
        public static string GetEmbedString(string url, decimal width, decimal height)
        {
            return "<iframe width=\"" + width + "\" height=\"" + height + "\" src=\"" + url + "\" frameborder=\"0\" scrolling=\"no\"></iframe>";
        }
    }
}
