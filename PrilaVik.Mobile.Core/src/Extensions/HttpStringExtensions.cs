/*
 * Provides string helpers that build or adjust HTML for a web view with HtmlAgilityPack.
 * StyleHtmlContent parses the given HTML, makes sure a head, a viewport meta tag and a body exist,
 * and styles the body. Image360HtmlContent builds a new page that loads a viewer script and a
 * spin-viewer div for an image path. Both return their input unchanged if HtmlAgilityPack throws.
 * The other two helpers are checks: one tests for an absolute https URL, and one tests for the
 * image type "360".
 */
using System;
using HtmlAgilityPack;
namespace PrilaVik.Mobile.Core.Extensions
{
    public static class HttpStringExtensions
    {
        public static string StyleHtmlContent(this string htmlContent)
        {
            if (htmlContent == null)
            {
                return null;
            }

            try
            {
                var htmlDocument = new HtmlDocument();
                htmlDocument.LoadHtml(htmlContent);

                // The XPath /html/head only matches a head inside an html root; if none matches, a
                // new head is prepended ahead of all other document content.
                var headElement = htmlDocument.DocumentNode.SelectSingleNode("/html/head");
                if (headElement == null)
                {
                    headElement = HtmlNode.CreateNode("<head></head>");
                    htmlDocument.DocumentNode.PrependChild(headElement);
                }

                // The head's viewport meta element is used, and a new one is created only when the
                // head has none.
                var metaElement = headElement.SelectSingleNode("meta[@name='viewport']");
                if (metaElement == null)
                {
                    metaElement = HtmlNode.CreateNode("<meta/>");
                    headElement.AppendChild(metaElement);
                }

                // Setting the name names a newly created tag, and the content is overwritten in
                // both cases so the page scales to the device width.
                metaElement.SetAttributeValue("name", "viewport");
                metaElement.SetAttributeValue("content", "width=device-width, initial-scale=1.0, shrink-to-fit=no");

                var bodyElement = htmlDocument.DocumentNode.SelectSingleNode("/html/body");
                // When no body is found under /html, a new body is appended at the end of the
                // document node.
                if (bodyElement == null)
                {
                    bodyElement = HtmlNode.CreateNode("<body></body>");
                    htmlDocument.DocumentNode.AppendChild(bodyElement);
                }

                // add space to sides of text
                bodyElement.Attributes.Add("style", "color: #666666; font-size:12; font-family:-apple-system, BlinkMacSystemFont, sans-serif; margin: 16px; padding: 0px;");

                return htmlDocument.DocumentNode.OuterHtml;
            }
            catch (Exception)
            {
                // A parse or edit failure returns the original HTML unstyled instead of throwing
                // to the caller.
                return htmlContent;
            }
        }

        public static bool CheckURLValid(this string source)
        {
            // Only absolute URIs with the https scheme pass; http, relative, null and malformed
            // strings all return false.
            return Uri.TryCreate(source, UriKind.Absolute, out Uri uriResult) && uriResult.Scheme == Uri.UriSchemeHttps;
        }

        public static string Image360HtmlContent(this string imagePath)
        {
            // Null or empty paths give an empty string, whereas StyleHtmlContent returns null for
            // null input.
            if (string.IsNullOrEmpty(imagePath))
            {
                return string.Empty;
            }

            try
            {
                var htmlDocument = new HtmlDocument();
                // The created head holds the viewer script, and the viewport meta tag is appended
                // inside it.
                var webImagesScript = HtmlNode.CreateNode($"<head><script src=\"https://scripts.sirv.com/sirv.js\"></script></head>");
                htmlDocument.DocumentNode.PrependChild(webImagesScript);

                var metaElement = HtmlNode.CreateNode("<meta/>");
                webImagesScript.AppendChild(metaElement);

                metaElement.Attributes.Add("name", "viewport");
                metaElement.Attributes.Add("content", "width=device-width, initial-scale=1.0, shrink-to-fit=no");

                var bodyElement = HtmlNode.CreateNode("<body></body>");
                htmlDocument.DocumentNode.AppendChild(bodyElement);

                // The viewer div takes the image from data-src, and the appended query and
                // data-mobile-options carry fullscreen=false and spinOnAnyDrag=false.
                var image360SpinElement = HtmlNode.CreateNode($"<div class=\"Sirv\" data-src=\"{imagePath}?fullscreen=false&spinOnAnyDrag=false\" data-mobile-options=\"spinOnAnyDrag:false;\"></div>");
                bodyElement.AppendChild(image360SpinElement);

                return htmlDocument.DocumentNode.OuterHtml;
            }
            catch
            {
                // On failure the raw path is returned, not HTML.
                return imagePath;
            }
        }

        public static bool IsImage360(this string imageType)
        {
            // Uses an exact, case-sensitive ordinal match against "360"; null or empty input gives
            // false.
            return !string.IsNullOrEmpty(imageType) && imageType.Equals("360");
        }
    }
}
