using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

/// <summary>
/// Class worth having: lets you read byte arrays as well as lines from the specified byte array.
/// </summary>

public class ByteReader {
	byte[] mBuffer;
	int mOffset = 0;

	/// <summary>
	/// Open the specified file.
	/// </summary>

	public ByteReader (byte[] bytes) { mBuffer = bytes; }
	public ByteReader (TextAsset asset) { mBuffer = asset.bytes; }

	/// <summary>
	/// Whether the buffer is readable.
	/// </summary>

	public bool canRead { get { return (mBuffer != null && mOffset < mBuffer.Length); } }

	//Work-around for Windows Phone
	// Windows Phone doesn't allow overloading of methods used in delegate
	static string ReadLine(byte[] buffer, int start, int count)
	{
		return Encoding.UTF8.GetString(buffer, start, count);
	}

	/// <summary>
	/// Read a single line from the source file.
	/// </summary>

	public string ReadLine ()
	{
		// Skips bytes below 32, which covers leftover CR/LF and blank lines, before a line starts.
		int max = mBuffer.Length;
		while (mOffset < max && mBuffer[mOffset] < 32) ++mOffset;

		int end = mOffset;

		if (end < max)
		{
			for (;;)
			{
				if (end < max)
				{
					int c = mBuffer[end++];
					if (c != '\n' && c != '\r') continue;
				}
				else ++end;

				// end is one past the newline, so the count drops it. At the buffer end, ++end
				// gives the same arithmetic. Example: "ab\n" from offset 0 gives end 3 and count
				// 2.
				string line = ReadLine(mBuffer, mOffset, end - mOffset - 1);
				mOffset = end;
				return line;
			}
		}

		// Returns null once only control bytes remain.
		mOffset = max;
		return null;
	}

	/// <summary>
	/// Assume that the entire file is a collection of key/value pairs. Read them individually.
	/// </summary>

	public Dictionary<string, string> ReadDictionary ()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
        char[] separator = new char[] { '=' };

        while (canRead)
		{
			string line = ReadLine();
			if (line == null) break;
			
			// Ignore comments
			if (line.StartsWith("//")) continue;

            // Split the line using an equals sign as the separator
            string[] split = line.Split(separator, 2, StringSplitOptions.RemoveEmptyEntries);
			// The limit of 2 keeps later '=' in the value: "a=b=c" gives key "a" and value "b=c".
			// A line with no '=' or an empty side is skipped. A repeated key keeps the last value.
			if (split.Length != 2) continue;

			// Remove leading and trailing spaces
			string key = split[0].Trim();
			string val = split[1].Trim();

			// Support for multi-line text
			val = val.Replace("\\n", "\n");

			// Assign the value
			dict[key] = val;
		}
		return dict;
	}
}
