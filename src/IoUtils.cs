/*
 * Raw file helpers plus reading and writing of the settings XML at
 * AppInfrastructure.Instance.SettingsFilePath, which depends on Initialize having set the paths.
 */
using System;
using System.IO;
using System.Xml;

namespace TallaNix
{
    public static class IoUtils
    {
        /// <summary>
        /// Deletes any existing file first, so null or empty bytes leave no file at all rather than
        /// a zero-length one.
        /// </summary>
        public static void WriteFile(string fileName, byte[] bytes)
        {
            if (File.Exists(fileName))
                File.Delete(fileName);

            if (bytes == null || bytes.Length == 0)
                return;

            File.WriteAllBytes(fileName, bytes);
        }


        public static byte[] ReadFile(string fileName)
        {
            return File.ReadAllBytes(fileName);
        }


        /// <summary>
        /// A missing file is skipped. Any load or parse failure ends in the catch, including a
        /// document without a root element, where root is null.
        /// </summary>
        public static void ReadSettings()
        {
            var appInfrastructure = AppInfrastructure.Instance;

            string filePath = appInfrastructure.SettingsFilePath;
            if (File.Exists(filePath))
            {
                try
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(filePath);
                    XmlElement root = document["root"];
                    XmlElement e = root["connection"];
                    if (e != null)
                    {
                    }
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// Every exception is swallowed and the core's return value is discarded, so the caller
        /// never learns whether the write happened.
        /// </summary>
        public static void WriteSettings()
        {
            var appInfrastructure = AppInfrastructure.Instance;

            try
            {
                WriteSettingsCore(appInfrastructure.SettingsFilePath);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// XmlWriter.Create replaces any existing file. It writes a root element holding an empty
        /// connection element, indented with one space.
        /// </summary>
        private static bool WriteSettingsCore(string filePath)
        {
            var settings = new XmlWriterSettings() { Indent = true, IndentChars = " " };
            using (var writer = XmlWriter.Create(filePath, settings))
            {
                writer.WriteStartElement("root");

                writer.WriteStartElement("connection");
                writer.WriteEndElement();

                writer.WriteEndElement();
            }

            return true;
        }
    }
}
