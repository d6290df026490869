using Ganss.Xss;
using System;
using System.Collections.Generic;
using System.Web;
using System.Text.RegularExpressions;

namespace renrevan
{
    public static class HtmlSanitizerHelper
    {
        /// <summary>
        /// One sanitizer is shared by every call and configured once by the static constructor.
        /// DebugSanitization temporarily attaches handlers to this same instance.
        /// </summary>
        private static readonly HtmlSanitizer _sanitizer = new HtmlSanitizer();

        static HtmlSanitizerHelper()
        {
            ConfigureSanitizer();
        }

        private static void ConfigureSanitizer()
        {
            // HtmlSanitizer has robust default configuration
            // We just clear and re-add allowed schemes if need to be modified
            _sanitizer.AllowedSchemes.Clear();
            // After Clear only these five schemes survive in URL attributes. Any other scheme must
            // be added here or it is removed.
            _sanitizer.AllowedSchemes.Add("http");
            _sanitizer.AllowedSchemes.Add("https");
            _sanitizer.AllowedSchemes.Add("mailto");
            _sanitizer.AllowedSchemes.Add("ftp");
            _sanitizer.AllowedSchemes.Add("data");
        }

        public static string SanitizeInput(string input)
        {
            // Null and empty input are returned unchanged, so null in gives null out.
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            // First, sanitize HTML
            return _sanitizer.Sanitize(input, string.Empty);
        }

        /// <summary>
        /// Extracts plain text from HTML content
        /// </summary>
        /// <param name="htmlInput">HTML content to extract text from</param>
        /// <param name="extractUrlsFromTags">Whether to extract URLs from links, images, iframes, etc.</param>
        /// <returns>Plain text without HTML tags</returns>
        public static string ExtractPlainText(string htmlInput, bool extractUrlsFromTags = true)
        {
            if (string.IsNullOrEmpty(htmlInput))
            {
                return htmlInput;
            }

            // Sanitize; HTML entities are decoded only once the tags are gone, so an encoded "<" in the text is not taken for a tag
            string plainText = SanitizeInput(htmlInput);

            // URLs are pulled from the already sanitized markup, so only src and href values the
            // sanitizer kept appear in the text.
            if (extractUrlsFromTags)
            {
                // Extract URLs from various HTML tags
                plainText = ExtractUrlsFromTags(plainText);
            }

            // Remove ALL remaining HTML tags (more aggressive pattern)
            plainText = Regex.Replace(plainText, @"<[^>]+>", string.Empty);

            // Decode HTML entities and clean up whitespace
            return HttpUtility.HtmlDecode(plainText).Trim();
        }

        /// <summary>
        /// Extracts both plain text and clean HTML from input
        /// </summary>
        /// <param name="htmlInput">HTML content to process</param>
        /// <returns>Tuple with (PlainText, CleanHTML)</returns>
        public static (string PlainText, string CleanHtml) ExtractTextAndHtml(string htmlInput)
        {
            if (string.IsNullOrEmpty(htmlInput))
            {
                return (htmlInput, htmlInput);
            }

            string plainText = ExtractPlainText(htmlInput, extractUrlsFromTags: true);
            // The input is sanitized twice, once inside ExtractPlainText and once here.
            string cleanHtml = SanitizeInput(htmlInput);

            return (plainText, cleanHtml);
        }

        /// <summary>
        /// Extracts URLs from HTML tags and includes them in the plain text output
        /// </summary>
        /// <param name="html">HTML content</param>
        /// <returns>HTML with URLs extracted and integrated into plain text</returns>
        public static string ExtractUrlsFromTags(string html)
        {
            // Pattern to match img tags: <img src="url" ... />
            string imgPattern = @"<img[^>]+src=""([^""]+)""[^>]*>";
            // Images are replaced before links. "<a href="u"><img src="p"></a>" therefore becomes
            // " [Image: p] [Link: u] ".
            html = Regex.Replace(html, imgPattern, match =>
                " [Image: " + match.Groups[1].Value + "] ");

            // Pattern to match anchor tags with href: <a href="url" ... >text</a>
            string linkPattern = @"<a[^>]+href=""([^""]+)""[^>]*>(.*?)</a>";
            // These patterns match only double-quoted attributes. Without Singleline, '.' does not
            // cross a newline, so an element spanning lines is left for the final tag strip.
            html = Regex.Replace(html, linkPattern, match =>
            {
                string url = match.Groups[1].Value;
                // Inner tags are removed from the link text. Text that ends up empty yields only
                // the [Link: url] marker.
                string linkText = Regex.Replace(match.Groups[2].Value, @"<[^>]+>", "").Trim();
                
                if (!string.IsNullOrEmpty(linkText))
                {
                    return " " + linkText + " [Link: " + url + "] ";
                }
                else
                {
                    return " [Link: " + url + "] ";
                }
            });

            // Pattern to match iframe tags: <iframe src="url" ... ></iframe>
            string iframePattern = @"<iframe[^>]+src=""([^""]+)""[^>]*>.*?</iframe>";
            // The closing tag must be present and on the same line for the element to be replaced.
            html = Regex.Replace(html, iframePattern, match =>
                " [Embedded: " + match.Groups[1].Value + "] ");

            // Pattern to match video tags: <video src="url" ... ></video>
            string videoPattern = @"<video[^>]+src=""([^""]+)""[^>]*>.*?</video>";
            html = Regex.Replace(html, videoPattern, match =>
                " [Video: " + match.Groups[1].Value + "] ");

            // Pattern to match audio tags: <audio src="url" ... ></audio>
            string audioPattern = @"<audio[^>]+src=""([^""]+)""[^>]*>.*?</audio>";
            html = Regex.Replace(html, audioPattern, match =>
                " [Audio: " + match.Groups[1].Value + "] ");

            return html;
        }

        // Method to run diagnostics and find out what's being removed
        public static void DebugSanitization(string input)
        {
            var events = new List<string>();
            
            EventHandler<RemovingTagEventArgs> removingTag = (sender, e) => {
                events.Add($"Removing tag: {e.Tag}");
            };
            EventHandler<RemovingAttributeEventArgs> removingAttribute = (sender, e) => {
                events.Add($"Removing attribute: {e.Attribute} from {e.Tag}");
            };
            EventHandler<RemovingStyleEventArgs> removingStyle = (sender, e) => {
                events.Add($"Removing style: {e.Style}");
            };
            _sanitizer.RemovingTag += removingTag;
            _sanitizer.RemovingAttribute += removingAttribute;
            _sanitizer.RemovingStyle += removingStyle;
            
            // The handlers come off the shared sanitizer again, so they do not pile up on it
            try { _sanitizer.Sanitize(input, string.Empty); }
            finally
            {
                _sanitizer.RemovingTag -= removingTag;
                _sanitizer.RemovingAttribute -= removingAttribute;
                _sanitizer.RemovingStyle -= removingStyle;
            }
        }
    }
}
