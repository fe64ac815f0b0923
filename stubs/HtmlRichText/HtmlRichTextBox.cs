// Stand-in for the HtmlRichText control (namespace HtmlRichText): a WinForms RichTextBox whose
// AddHTML shows the small HTML subset of 001's e-mail preview (b, u, font color/face/size,
// a, br, div, p, hr, img with a base64 data source; elements styled display:none are left out).
// The HTML is read by HtmlAgilityPack.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using HtmlAgilityPack;

namespace HtmlRichText
{
    public class HtmlRichTextBox : RichTextBox
    {
        private static readonly float[] HtmlFontSizes = { 8, 10, 12, 14, 18, 24, 36 };

        /// <summary>Appends the HTML at the end of the text, formatted.</summary>
        public void AddHTML(string html)
        {
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(html);
            AddNodes(doc.DocumentNode, Font, ForeColor);
        }

        private void AddNodes(HtmlNode parent, Font font, Color color)
        {
            foreach (HtmlNode node in parent.ChildNodes)
            {
                if (node.NodeType == HtmlNodeType.Text)
                {
                    string text = Regex.Replace(HtmlEntity.DeEntitize(node.InnerText), @"\s+", " ");
                    if (text.Trim().Length > 0 || (TextLength > 0 && !Text.EndsWith("\n")))
                    {
                        AddText(text, font, color);
                    }
                    continue;
                }
                if (node.NodeType != HtmlNodeType.Element
                    || Regex.IsMatch(node.GetAttributeValue("style", ""), @"display\s*:\s*none"))
                {
                    continue;
                }

                Font childFont = font;
                Color childColor = color;
                switch (node.Name)
                {
                    case "br":
                        AddText("\n", font, color);
                        break;
                    case "hr":
                        NewLine(font, color);
                        AddText(new string('_', 40) + "\n", font, color);
                        break;
                    case "div":
                    case "p":
                        NewLine(font, color);
                        break;
                    case "img":
                        AddImage(node);
                        break;
                    case "b":
                        childFont = new Font(font, font.Style | FontStyle.Bold);
                        break;
                    case "u":
                        childFont = new Font(font, font.Style | FontStyle.Underline);
                        break;
                    case "a":
                        childFont = new Font(font, font.Style | FontStyle.Underline);
                        childColor = Color.Blue;
                        break;
                    case "font":
                        int size;
                        float emSize = int.TryParse(node.GetAttributeValue("size", ""), out size)
                            ? HtmlFontSizes[Math.Max(1, Math.Min(7, size)) - 1] : font.Size;
                        childFont = new Font(node.GetAttributeValue("face", font.FontFamily.Name), emSize, font.Style);
                        string htmlColor = node.GetAttributeValue("color", "");
                        if (htmlColor != "")
                        {
                            childColor = ColorTranslator.FromHtml(htmlColor);
                        }
                        break;
                }
                AddNodes(node, childFont, childColor);
                if (node.Name == "div" || node.Name == "p")
                {
                    NewLine(font, color);
                }
            }
        }

        private void NewLine(Font font, Color color)
        {
            if (TextLength > 0 && !Text.EndsWith("\n"))
            {
                AddText("\n", font, color);
            }
        }

        private void AddText(string text, Font font, Color color)
        {
            int start = TextLength;
            AppendText(text);
            Select(start, TextLength - start);
            SelectionFont = font;
            SelectionColor = color;
            Select(TextLength, 0);
        }

        /// <summary>Inserts an image given as a data URI, at the size its width/height attributes ask for.</summary>
        private void AddImage(HtmlNode node)
        {
            Match data = Regex.Match(node.GetAttributeValue("src", ""), @"^data:image/[a-z]+;base64,(.+)$");
            if (!data.Success)
            {
                return;
            }
            try
            {
                byte[] png;
                int width, height;
                using (Image image = Image.FromStream(new MemoryStream(Convert.FromBase64String(data.Groups[1].Value))))
                using (MemoryStream stream = new MemoryStream())
                {
                    image.Save(stream, ImageFormat.Png);
                    png = stream.ToArray();
                    width = node.GetAttributeValue("width", image.Width);
                    height = node.GetAttributeValue("height", image.Height);
                }
                StringBuilder rtf = new StringBuilder(@"{\rtf1{\pict\pngblip");
                // Goal sizes are in twips (15 per pixel at 96 dpi).
                rtf.AppendFormat(@"\picwgoal{0}\pichgoal{1} ", width * 15, height * 15);
                foreach (byte b in png)
                {
                    rtf.Append(b.ToString("x2"));
                }
                rtf.Append("}}");
                SelectionStart = TextLength;
                SelectedRtf = rtf.ToString();
            }
            catch (Exception)
            {
                // An image that cannot be read or shown is left out of the preview.
            }
        }
    }
}
