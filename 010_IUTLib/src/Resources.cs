using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;

internal static class PayloadDecryptor
{
	public static byte[] Decrypt(byte[] key, byte[] data)
	{
		byte seed = key[1];
		int length = data.Length;
		byte previous = (byte)((length + 11) ^ (seed + 7));
		uint state = (uint)((key[0] | (key[2] << 8)) + (previous << 3));
		ushort bits = 0;
		for (int i = 0; i < length; i++)
		{
			if ((i & 1) == 0)
			{
				state = state * 214013 + 2531011;
				bits = (ushort)(state >> 16);
			}
			byte mask = (byte)bits;
			bits >>= 8;
			byte current = data[i];
			data[i] = (byte)(((current ^ seed) ^ (previous + 3)) ^ mask);
			previous = current;
		}
		return data;
	}
}

internal static class EmbeddedResources
{
	private static readonly Dictionary<int, string> cache = new Dictionary<int, string>(300);

	private static BinaryReader reader;

	private static byte[] sharedKey;

	private static short keyLength;

	private static int state;

	private static byte[] publicKeyToken;

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string LoadString(int id)
	{
		lock (cache)
		{
			while (true)
			{
				string value;
				if (cache.TryGetValue(id, out value))
				{
					return value;
				}
				if (reader == null)
				{
					Assembly executingAssembly = Assembly.GetExecutingAssembly();
					state = 1610370;
					Stream stream = executingAssembly.GetManifestResourceStream("\u2001\u2001\u2002\u2005\u200B\u2000\u2009\u2002\u2007\u2007");
					int depth = 1;
					StackTrace trace = new StackTrace(depth, false);
					state ^= 6470 | depth;
					depth--;
					StackFrame frame = trace.GetFrame(depth);
					MethodBase method = frame == null ? null : frame.GetMethod();
					state ^= depth + 128;
					Type declaringType = method == null ? null : method.DeclaringType;
					if (frame == null)
					{
						state ^= 219315;
					}
					bool unexpectedCaller = declaringType == typeof(RuntimeMethodHandle);
					state ^= 160;
					if (!unexpectedCaller)
					{
						unexpectedCaller = declaringType == null;
						if (unexpectedCaller)
						{
							state ^= 219283;
						}
					}
					if (unexpectedCaller == (trace != null))
					{
						state ^= 32;
					}
					state ^= 6502 | (depth + 1);
					reader = new BinaryReader(stream);
					short header = (short)(reader.ReadInt16() ^ 31116);
					if (header == 0)
					{
						keyLength = (short)(reader.ReadInt16() ^ 5429);
					}
					else
					{
						sharedKey = reader.ReadBytes(header);
					}
					AssemblyName name;
					try
					{
						name = executingAssembly.GetName();
					}
					catch
					{
						name = new AssemblyName(executingAssembly.FullName);
					}
					publicKeyToken = name.GetPublicKeyToken();
					if (publicKeyToken != null && publicKeyToken.Length == 0)
					{
						publicKeyToken = null;
					}
					state = (state & 268435314) ^ 6788;
				}
				int position = id ^ -1758945431;
				reader.BaseStream.Position = position;
				byte[] key;
				if (sharedKey != null)
				{
					key = sharedKey;
				}
				else
				{
					short keySize = ((keyLength == -1) ? ((short)(reader.ReadInt16() ^ 1874 ^ position)) : keyLength);
					key = ((keySize != 0) ? reader.ReadBytes(keySize) : null);
				}
				int size = reader.ReadInt32() ^ position ^ 0x676E0B99;
				if (size == -2)
				{
					byte[] redirect = reader.ReadBytes(4);
					id = 1735265177;
					id = (redirect[2] | (redirect[3] << 16) | (redirect[0] << 8) | (redirect[1] << 24)) ^ -id;
					continue;
				}
				bool isAnsi = (size & int.MinValue) != 0;
				bool isCompressed = (size & 0x40000000) != 0;
				size &= 0x3FFFFFFF;
				byte[] data = PayloadDecryptor.Decrypt(key, reader.ReadBytes(size));
				if ((publicKeyToken != null) != (state == 1607814))
				{
					for (int i = 0; i < size; i++)
					{
						byte mask = publicKeyToken[i & 7];
						mask = (byte)((mask << 3) | (mask >> 5));
						data[i] ^= mask;
					}
				}
				int check = state - 12;
				byte[] result;
				int resultLength;
				if (!isCompressed)
				{
					result = data;
					resultLength = size;
				}
				else
				{
					resultLength = data[2] | (data[0] << 16) | (data[3] << 8) | (data[1] << 24);
					result = new byte[resultLength];
					Decompress(data, 4, result);
				}
				if (isAnsi && check == 1607802)
				{
					char[] chars = new char[resultLength];
					for (int i = 0; i < resultLength; i++)
					{
						chars[i] = (char)result[i];
					}
					value = new string(chars);
				}
				else
				{
					value = Encoding.Unicode.GetString(result, 0, result.Length);
				}
				check += (127 + (check & 3)) << 5;
				if (check != 1611930)
				{
					value = ((id + size) ^ 936568 ^ (check & 1293)).ToString("X");
				}
				value = string.Intern(value);
				cache.Add(id, value);
				if (cache.Count == 300)
				{
					reader.Close();
					reader = null;
					publicKeyToken = null;
					sharedKey = null;
				}
				return value;
			}
		}
	}

	private static int Decompress(byte[] input, int offset, byte[] output)
	{
		int outPos = 0;
		int flags = 0;
		int bit = 128;
		int outLength = output.Length;
		while (outPos < outLength)
		{
			if ((bit <<= 1) == 256)
			{
				bit = 1;
				flags = input[offset++];
			}
			if ((flags & bit) != 0)
			{
				int count = (input[offset] >> 2) + 3;
				int distance = ((input[offset] << 8) | input[offset + 1]) & 0x3FF;
				offset += 2;
				int source = outPos - distance;
				if (source < 0)
				{
					return -1;
				}
				while (--count >= 0 && outPos < outLength)
				{
					output[outPos++] = output[source++];
				}
				continue;
			}
			output[outPos++] = input[offset++];
		}
		return 0;
	}
}

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[DebuggerNonUserCode]
internal sealed class LocalizedMessages
{
	private static ResourceManager resourceManager;

	private static CultureInfo culture;

	internal static ResourceManager GetResourceManager()
	{
		if (object.ReferenceEquals(resourceManager, null))
		{
			ResourceManager manager = new ResourceManager(EmbeddedResources.LoadString(-1758951992), typeof(LocalizedMessages).Assembly);
			resourceManager = manager;
		}
		return resourceManager;
	}

	internal static CultureInfo GetCulture()
	{
		return culture;
	}

	internal static void SetCulture(CultureInfo value)
	{
		culture = value;
	}

	internal static string GetMessageText01()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952022), culture);
	}

	internal static string GetMessageText02()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952064), culture);
	}

	internal static string GetMessageText03()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952041), culture);
	}

	internal static string GetMessageText04()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952327), culture);
	}

	internal static string GetMessageText05()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952369), culture);
	}

	internal static string GetMessageText06()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952361), culture);
	}

	internal static string GetMessageText07()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952392), culture);
	}

	internal static string GetMessageText08()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952441), culture);
	}

	internal static string GetMessageText09()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952224), culture);
	}

	internal static string GetMessageText10()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952201), culture);
	}

	internal static string GetMessageText11()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952226), culture);
	}

	internal static string GetMessageText12()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952283), culture);
	}

	internal static string GetMessageText13()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952305), culture);
	}

	internal static string GetMessageText14()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952289), culture);
	}

	internal static string GetMessageText15()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952608), culture);
	}

	internal static string GetMessageText16()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952640), culture);
	}

	internal static string GetMessageText17()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952663), culture);
	}

	internal static string GetMessageText18()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952652), culture);
	}

	internal static string GetMessageText19()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952702), culture);
	}

	internal static string GetMessageText20()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952466), culture);
	}

	internal static string GetMessageText21()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952497), culture);
	}

	internal static string GetMessageText22()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952529), culture);
	}

	internal static string GetMessageText23()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952566), culture);
	}

	internal static string GetMessageText24()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952863), culture);
	}

	internal static string GetMessageText25()
	{
		return GetResourceManager().GetString(EmbeddedResources.LoadString(-1758952843), culture);
	}

	/// <summary>The hidden tail of the IUT task names; this reader has no entry for it, so it is empty.</summary>
	internal static string TailPartTaskName
	{
		get { return string.Empty; }
	}
}
