/*
 * Supplies PdfSharp with Carlito font data read from a folder given at construction.
 * ResolveTypeface turns the family name plus bold and italic flags into one of four face names,
 * and GetFont maps that face name to a .ttf file, reading it from disk once and caching the bytes.
 * Other families resolve to null.
 */
using PdfSharp.Fonts;

using System;
using System.Collections.Generic;
using System.IO;

namespace IxriNo.DataWarehouse.Controller.Export.TimeTrackingExcel
{
    public class CarlitoFontResolver : IFontResolver, IFontResolverMarker
    {
        private readonly string fontFolderPath;
        private readonly Dictionary<string, byte[]> fontDataCache = new Dictionary<string, byte[]>();

        public CarlitoFontResolver(string fontFolder)
        {
            fontFolderPath = fontFolder;
        }

        public byte[] GetFont(string faceName)
        {
            if (fontDataCache.ContainsKey(faceName))
                return fontDataCache[faceName];

            // Only the four face names produced by ResolveTypeface are accepted; any other name
            // throws.
            string fontFile = faceName switch
            {
                "Carlito#Regular" => "Carlito-Regular.ttf",
                "Carlito#Bold" => "Carlito-Bold.ttf",
                "Carlito#Italic" => "Carlito-Italic.ttf",
                "Carlito#BoldItalic" => "Carlito-BoldItalic.ttf",
                _ => throw new NotSupportedException("Unsupported font: " + faceName)
            };

            // If the file is missing the read throws and nothing is cached.
            byte[] data = File.ReadAllBytes(Path.Combine(fontFolderPath, fontFile));
            fontDataCache[faceName] = data;
            return data;
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            // Case-insensitive, so "carlito" also matches.
            if (!string.Equals(familyName, "Carlito", StringComparison.OrdinalIgnoreCase))
                return null;

            // The combined case is tested first; otherwise bold-italic would resolve to bold
            // alone.
            if (isBold && isItalic)
                return new FontResolverInfo("Carlito#BoldItalic");
            if (isBold)
                return new FontResolverInfo("Carlito#Bold");
            if (isItalic)
                return new FontResolverInfo("Carlito#Italic");

            return new FontResolverInfo("Carlito#Regular");
        }

        public string DefaultFontName => "Carlito#Regular";
    }

}
