using MesaUtilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;

namespace ZenreZo.Models
{
    public class FileExplorerViewModelHelper
    {
        /// <summary>
        /// Encodes a decoded path string into a URL-safe string suitable for use in URLs and web requests.
        /// </summary>
        /// <param name="decodedPath">
        /// The original path string to be encoded. This string may contain characters that are not safe for use in URLs.
        /// </param>
        /// <returns>
        /// A URL-encoded string representation of the path. Special characters are replaced with their percent-encoded equivalents.
        /// </returns>
        public static string EncodeVirtualPath(string decodedPath)
        {
            if (string.IsNullOrEmpty(decodedPath))
                return decodedPath;

            // Each segment is escaped on its own so the '/' separators stay literal, e.g. "a
            // b/c#d" becomes "a%20b/c%23d".
            var splResults = decodedPath.Split('/');
            if (splResults.Length == 1)
                return Uri.EscapeDataString(decodedPath);

            var encodedSplResults = splResults.Select(Uri.EscapeDataString).ToList();
            var newPath = string.Join("/", encodedSplResults);

            return newPath;
        }

        /// <summary>
        /// Decodes a URL-encoded path string into its original, unencoded format.
        /// </summary>
        /// <param name="encodedPath">
        /// The URL-encoded path string to be decoded. This string may contain percent-encoded characters.
        /// </param>
        /// <returns>
        /// A decoded string representation of the path, with all URL encoding reversed (e.g., %20 becomes space).
        /// Returns the original string if not encoded or if null/empty.
        /// </returns>
        public static string DecodeVirtualPath(string encodedPath)
        {
            // UrlDecode also turns '+' into a space. EscapeDataString writes '+' as %2B, so paths
            // from EncodeVirtualPath come back unchanged.
            return !string.IsNullOrEmpty(encodedPath) ? HttpUtility.UrlDecode(encodedPath) : encodedPath;
        }

        /// <summary>
        /// Gets a type of icon for a file based on its extension.
        /// </summary>
        /// <param name="fileName">Name of the file (with extension)</param>
        /// <returns>The Type of the icon to be associated with this file type. The return value 
        /// should match a corresponding style for the icon in the ede-monaco.css. A default type
        /// of file should be returned if there's no associated file type for the file extension.</returns>
        public static string GetFileIconType(string fileName)
        {
            // GetExtension returns the last dot and what follows, e.g. ".docx", or empty when
            // there is no dot.
            var fileExtension = Path.GetExtension(fileName);

            if (string.IsNullOrEmpty(fileExtension))
                return "file";

            // Remove dot from extension
            fileExtension = fileExtension.TrimStart('.');

            const string defaultFileType = "file";
            var fileType = defaultFileType;

            // Keys are icon type names and values are comma-separated extensions without dots. No
            // extension appears under two keys, so lookup order does not change the result.
            var extensionsByType = new Dictionary<string, string>
                {
                    {"docx", "docx"},
                    {"doc", "doc"},
                    {"excel", "xls,xlsx"},
                    {"pdf", "pdf"},
                    {"pp", "ppt,pptx"},
                    {"text", "txt,dat,bat,ini"},
                    {"video", "avi,mkv,mpeg,mpg,mov,mp4"},
                    {"image", "png,gif,jpg,ico,pdn,bmp,tif,tiff,jpe,jfif,tga,dds,psd,psi"},
                    {"code", "css,js,cs,cshtml,aspx,html,ts,vb,xml,asp,h,sql"},
                    {"audio", "mp3,wav,flac,midi,ogg,ra,ram,rm,wma,aiff"},
                    {"archive", "zip,rar,7z,s7z,tar,iso,gz,cab,dmg,car,sfx,shk"}
                };

            foreach (var typeIconary in extensionsByType.Keys)
            {
                var extensions = extensionsByType[typeIconary].Split(',').ToList();
                // The match is case-sensitive, so "PDF" gets the default "file" icon.
                if (!extensions.Contains(fileExtension)) continue;

                fileType = typeIconary;
                break;
            }

            return fileType;
        }
    }
}
