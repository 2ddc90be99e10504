/*
 * Decodes a binary language table either into a dictionary keyed by the CRC32 of each normalised
 * label, for lookups, or into an array of entries. The buffer holds an int32 string count at
 * offset 0 and records from byte 16, each four int32 values locating UTF-16 text and label bytes
 * in the same buffer. ParseBytesStrings must run before GetString or IsExist return table text.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using Belletra;

public class StringLoader
{
	/// <summary>
	/// The constructor takes (id, text, flags), an order that differs from the field order; the id
	/// is uppercased but not trimmed the way GetStringID trims.
	/// </summary>
	public class StringEntry
    {
	    public readonly string m_id;
	    public readonly string m_flags;
	    public readonly string m_text;

        public StringEntry(string id, string text, string flags)
	    {
		    m_id = id.ToUpper();
		    m_flags = flags;
		    m_text = text;
	    }
    }

    private const string MessagesNode = "Messages";
    private const string StringsNode  = "strings";
    private const string FlagsNode = "flags";
    private const string StringCountAttribute = "count";

    /// <summary>
    /// Null until ParseBytesStrings runs; replaced wholesale on each parse.
    /// </summary>
    private Dictionary<uint, string> m_strings = null;

    /// <summary>
    /// Returns placeholder text instead of throwing, both before loading and for an unknown ID; the
    /// unknown-ID message includes the CRC so it can be matched against the table.
    /// </summary>
    public string GetString(string id)
    {
        if (null == m_strings)
        {
			return "Localisation file not loaded";
		}

        // Example: " title\r\n" and "Title" both normalise to "TITLE" and hash to the same key.
        uint textId = CRC32.Generate(GetStringID(id), CRC32.Case.AsIs);

        // A KeyNotFoundException from the indexer for an absent key lands in the catch and yields
        // the fallback message.
        try
        {
            return m_strings[textId];
        }
        catch (Exception)
        {
            return string.Format("Unknown string ID: {0} (CRC {1})", id, textId);
        }
    }

    /// <summary>
    /// Uses the same normalisation and hashing as GetString, so true here means GetString returns
    /// table text.
    /// </summary>
    public bool IsExist(string id)
    {
        if (null == m_strings)
        {
            return false;
        }

        uint textId      = CRC32.Generate(GetStringID(id), CRC32.Case.AsIs);
        return m_strings.ContainsKey(textId);
    }

    /// <summary>
    /// Sizes the dictionary from the header count; errors surface as exceptions, and the method
    /// otherwise returns true.
    /// </summary>
    public bool ParseBytesStrings(byte[] bytes, string fileName)
    {
        int stringCount = GetStringCount(bytes, fileName);

        m_strings = new Dictionary<uint, string>(stringCount);

        PopulateStringContainer(m_strings, bytes, fileName);

        LanguageUtils.ClearNumberFormatter();

        return true;
    }

    /// <summary>
    /// Leaves m_strings untouched; unlike the dictionary path, entries with empty labels are kept,
    /// so the array holds one entry per record in file order.
    /// </summary>
    public StringEntry[] GetAllStringEntries(byte[] bytes, string fileName)
    {
        int stringCount = GetStringCount(bytes, fileName);

        StringEntry[] strings = new StringEntry[stringCount];

        PopulateStringContainer(strings, bytes, fileName);

        return strings;
    }

    /// <summary>
    /// BitConverter reads the int32 in machine byte order; a zero count throws with the file name
    /// in the message.
    /// </summary>
    private int GetStringCount(byte[] bytes, string fileName)
    {
        int stringCount = System.BitConverter.ToInt32(bytes, 0);

        if (0 == stringCount)
        {
            throw new UnityException(String.Format("LanguageStrings::GetStringCount - There appears to be 0 strings in the '{0}' language file", fileName));
        }

        return stringCount;
    }

    private void PopulateStringContainer(Dictionary<uint, string> strings, byte[] bytes, string fileName)
    {
        int stringCount = GetStringCount(bytes, fileName);
        // Records begin after the 16-byte header, of which only the first four bytes are read.
        int offset      = 16;
        for (int stringNo = 0; stringNo < stringCount; ++stringNo)
        {
            string labelName;
            string flags;
            string text = GetStringEntry(bytes, ref offset, out labelName, out flags);

            // The record has already been consumed through offset, so skipping it keeps later
            // records aligned.
            if (String.Empty == labelName)
            {
                continue;
            }

            uint labelCRC = CRC32.Generate(GetStringID(labelName), CRC32.Case.AsIs);
            // Indexer assignment means a repeated normalised label overwrites the earlier text
            // rather than throwing as Add would.
            strings[labelCRC] = text;
        }
    }

    private void PopulateStringContainer(StringEntry[] entries, byte[] bytes, string fileName)
    {
        int stringCount = GetStringCount(bytes, fileName);
        int offset = 16;

        for (int stringNo = 0; stringNo < stringCount; ++stringNo)
        {
            string labelName;
            string flags;
            string text = GetStringEntry(bytes, ref offset, out labelName, out flags);

            StringEntry entry = new StringEntry(labelName, text, flags);

            entries[stringNo] = entry;
        }
    }

    /// <summary>
    /// Reads four int32 fields through the shared ref offset, leaving it at the next record for the
    /// caller's loop; text and label are decoded from absolute byte positions with byte-count
    /// sizes.
    /// </summary>
    private string GetStringEntry(byte[] bytes, ref int offset, out string labelName, out string flags)
    {
        labelName = string.Empty;
        flags     = string.Empty;

        int startText  = Utility.GetValueInt32(bytes, ref offset);
        int sizeText   = Utility.GetValueInt32(bytes, ref offset);
        int startLabel = Utility.GetValueInt32(bytes, ref offset);
        int sizeLabel  = Utility.GetValueInt32(bytes, ref offset);
        string text    = Encoding.Unicode.GetString(bytes, startText, sizeText);

        labelName = Encoding.Unicode.GetString(bytes, startLabel, sizeLabel);

        return text;
    }

    /// <summary>
    /// Strips trailing CR, LF and spaces but only leading spaces, then uppercases; a leading tab is
    /// kept.
    /// </summary>
    private string GetStringID(string currentID)
    {
        return currentID.TrimEnd(new char[] { '\r', '\n', ' ' }).TrimStart( new char[] { ' ' }).ToUpper();
    }
}
