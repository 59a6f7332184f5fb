using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using TelraTia.Extensions;
using TelraTia.JsonUtilities;

using UnityEngine;

using Debug = UnityEngine.Debug;

namespace TelraTia.SaveManagerModule.FileStorage
{
	/// <summary>
	/// A class that represents a file whose content is signed to ensure integrity. Note that its content is not encrypted
	/// and can be read as plain text.
	/// </summary>
	public class SignedSaveFile : ISaveFile
	{
		#region Constant/Static Fields

		private static Encoding m_CharacterEncoding;

		#endregion

		#region Events

		/// <summary>
		/// Called when the file is successfully loaded.
		/// </summary>
		private event Action<SignedSaveFile> m_FileLoaded;
		private event Action<SignedSaveFile> m_FileSaved;
		private event Action<SignedSaveFile, string> m_KeyRemoved;
		private event Action<SignedSaveFile, string> m_ValueSet;

		#endregion

		#region Fields

		private Hashtable m_Content;
		private string m_FilePath;
		private HashAlgorithm m_HashAlgorithm;
		private bool m_IsTrusted;
		private string[] m_Salts;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SignedSaveFile"/> class.
		/// </summary>
		/// <param name="filePath">File path.</param>
		/// <param name="salts">Salts.</param>
		public SignedSaveFile(string filePath, params string[] salts)
		{
			m_FilePath = filePath;
			m_Salts = salts;
			m_Content = InitializeContentFormat(salts);
		}

		#endregion

		#region Private Properties

		/// <summary>
		/// Gets the character encoding to read/write the file with.
		/// </summary>
		/// <value>The character encoding.</value>
		private static Encoding CharacterEncoding
		{
			get { return m_CharacterEncoding ?? (m_CharacterEncoding  = Encoding.UTF8); }
		}

		/// <summary>
		/// Gets the hash algorithm to compute signatures.
		/// </summary>
		/// <value>The hash algorithm.</value>
		private HashAlgorithm HashAlgorithm
		{
			// Created lazily, one instance per file.
			get { return m_HashAlgorithm ?? (m_HashAlgorithm = SHA256.Create()); }
		}

		#endregion

		#region ISaveFile Properties

		/// <summary>
		/// Called when the file is successfully loaded.
		/// </summary>
		public event Action<SignedSaveFile> FileLoaded
		{
			add { this.m_FileLoaded += value; }
			remove { this.m_FileLoaded -= value; }
		}

		/// <summary>
		/// Called when the file is successfully saved.
		/// </summary>
		public event Action<SignedSaveFile> FileSaved
		{
			add { this.m_FileSaved += value; }
			remove { this.m_FileSaved -= value; }
		}

		/// <summary>
		/// Called when <see cref="Remove"/> removes a key.
		/// </summary>
		public event Action<SignedSaveFile, string> KeyRemoved
		{
			add { this.m_KeyRemoved += value; }
			remove { this.m_KeyRemoved -= value; }
		}

		/// <summary>
		/// Called when <see cref="Save(string, object)"/> sets a value successfully.
		/// </summary>
		public event Action<SignedSaveFile, string> ValueSet
		{
			add { this.m_ValueSet += value; }
			remove { this.m_ValueSet -= value; }
		}

		/// <summary>
		/// Gets the file path of where this file is located.
		/// </summary>
		/// <value>The file path.</value>
		public string FilePath
		{
			get { return this.m_FilePath; }
		}

		/// <summary>
		/// Gets a value indicating whether the file's integrity has been verified.
		/// </summary>
		/// <value><c>true</c> if file's integrity has been verified; otherwise, <c>false</c>.</value>
		public bool IsTrusted
		{
			get { return this.m_IsTrusted; }
		}

		/// <summary>
		/// Gets the format version of the content.
		/// </summary>
		/// <value>The version.</value>
		public int Version
		{
			get { return GetVersion(this.m_Content); }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Removes all data from the file.
		/// </summary>
		public void Clear()
		{
			var data = GetSignedDataDictionary(m_Content);

			if (data != null)
			{
				lock (data)
				{
					data.Clear();
				}
			}
		}

		/// <summary>
		/// Determines whether this instance contains a specific key.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <returns><c>true</c> if this instance contains the key; otherwise, <c>false</c>.</returns>
		public bool ContainsKey(string key)
		{
			var contains = false;
			var data = GetSignedDataDictionary(m_Content);

			if (data != null)
			{
				contains = data.ContainsKey(key);
			}

			return contains;
		}

		/// <summary>
		/// Load this instance.
		/// </summary>
		public void Load()
		{
			var content = ReadContentFromFile(m_FilePath);

			if (content != null)
			{
				// A missing file leaves the current content as it is. An invalid signature leaves
				// m_Content untouched and throws unless UpgradeFormat accepts the file.
				m_IsTrusted = IsSignatureValid(content, m_Salts);

				if (m_IsTrusted)
				{
					m_Content = content;

					if (m_FileLoaded != null)
					{
						m_FileLoaded(this);
					}
				}
				else
				{
					if (!UpgradeFormat(content))
					{
						var computedSignature = ComputeSignature(content, m_Salts);
						var embeddedSignature = GetEmbeddedSignature(content);
						var json = GetSignedDataJson(content);

						throw new InvalidSignatureException(computedSignature, embeddedSignature, json);
					}
				}
			}
		}

		/// <summary>
		/// Loads a value associated with a key.
		/// </summary>
		/// <returns>Value.</returns>
		/// <param name="key">Key.</param>
		/// <param name="defaultValue">Default value.</param>
		public float Load(string key, float defaultValue)
		{
			return this.Load<float>(key, defaultValue);
		}

		/// <summary>
		/// Loads a value associated with a key.
		/// </summary>
		/// <returns>Value.</returns>
		/// <param name="key">Key.</param>
		/// <param name="defaultValue">Default value.</param>
		public int Load(string key, int defaultValue)
		{
			return this.Load<int>(key, defaultValue);
		}

		/// <summary>
		/// Loads a value associated with a key.
		/// </summary>
		/// <returns>Value.</returns>
		/// <param name="key">Key.</param>
		/// <param name="defaultValue">Default value.</param>
		public string Load(string key, string defaultValue)
		{
			return this.Load<string>(key, defaultValue);
		}

		/// <summary>
		/// Removes the data associated with a key.
		/// </summary>
		/// <param name="key">Key.</param>
		public void Remove(string key)
		{
			var data = GetSignedDataDictionary(m_Content);

			if (data != null)
			{
				// KeyRemoved is raised only if the key existed; Clear and SetSignedData raise no
				// events.
				if (data.ContainsKey(key))
				{
					lock (data)
					{
						data.Remove(key);
					}

					if (m_KeyRemoved != null)
					{
						m_KeyRemoved(this, key);
					}
				}
			}
		}

		/// <summary>
		/// Write all contents out to file.
		/// </summary>
		/// <returns>The save.</returns>
		public bool Save()
		{
			var success = true;

			try
			{
				// Verify that the save directory exists.
				var directoryPath = Path.GetDirectoryName(m_FilePath);
				Directory.CreateDirectory(directoryPath);

				// Update signature.
				var signature = ComputeSignature(m_Content, m_Salts);
				SetSignature(m_Content, signature);

				// Save data.
				WriteContentToFile(m_FilePath, m_Content);
			}
			catch (Exception ex)
			{
				success = false;

				throw ex;
			}
			finally
			{
				// Runs before any exception propagates, so a failed save sets IsTrusted to false.
				// The method can only return true; failures throw.
				m_IsTrusted = success;
			}

			if (success)
			{
				if (m_FileSaved != null)
				{
					m_FileSaved(this);
				}
			}

			return success;
		}

		/// <summary>
		/// Save the specified key and value.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		public void Save(string key, object value)
		{
			var data = GetSignedDataDictionary(m_Content);

			if (data != null)
			{
				lock (data)
				{
					// Floats are stored as doubles so they always take the "R" branch when hashed.
					// For example, 0.1f is then signed as 0.100000001490116.
					if (value is float)
					{
						data[key] = Convert.ToDouble(value);
					}
					else
					{
						data[key] = value;
					}
				}

				if (m_ValueSet != null)
				{
					m_ValueSet(this, key);
				}
			}
		}

		/// <summary>
		/// Sets the signed data directly.
		/// </summary>
		/// <param name="data">Data.</param>
		public void SetSignedData(Hashtable data)
		{
			var signedData = GetSignedDataDictionary(m_Content);

			if (signedData != null)
			{
				lock (signedData)
				{
					// A null data argument just empties the signed data.
					signedData.Clear();
					CopyEntries(data, signedData);
				}
			}
		}

		private static void CopyEntries(IDictionary source, IDictionary destination)
		{
			if (source != null && destination != null)
			{
				foreach (DictionaryEntry entry in source)
				{
					destination[entry.Key] = entry.Value;
				}
			}
		}

		/// <summary>
		/// Gets the embedded signature of a JSON string.
		/// </summary>
		/// <returns>The signature.</returns>
		/// <param name="content">Content.</param>
		private static byte[] GetEmbeddedSignature(Hashtable content)
		{
			byte[] signature = null;

			if (content != null)
			{
				var signatureValue = content.GetValue(Format.Signature.KEY, default(string));

				if (!string.IsNullOrEmpty(signatureValue))
				{
					try
					{
						// Malformed Base64 is treated like a missing signature, so validation
						// fails instead of throwing.
						signature = Convert.FromBase64String(signatureValue);
					}
					catch
					{
						signature = null;
					}
				}
			}

			return signature;
		}

		/// <summary>
		/// Gets the signed data hashtable.
		/// </summary>
		/// <returns>The signed data.</returns>
		/// <param name="content">Content.</param>
		private static Hashtable GetSignedDataDictionary(Hashtable content)
		{
			Hashtable data = null;

			if (content != null)
			{
				var signed = content.GetValue(Format.Signed.KEY, default(Hashtable));

				if (signed != null)
				{
					data = signed.GetValue(Format.Signed.Data.KEY, default(Hashtable));
				}
			}

			return data;
		}

		/// <summary>
		/// Gets the signed data.
		/// </summary>
		/// <returns>The signed data.</returns>
		/// <param name="content">Content.</param>
		private static string GetSignedDataJson(Hashtable content)
		{
			string json = null;

			var signedDataHashtable = GetSignedDataDictionary(content);
			if (signedDataHashtable != null)
			{
				json = ToJsonString(signedDataHashtable);
			}

			return json;
		}

		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <returns>The version.</returns>
		/// <param name="content">Content.</param>
		private static int GetVersion(Hashtable content)
		{
			// -1 means there is no Signed table; 0 means the table has no Version entry, matching
			// the 0 used when hashing.
			var version = -1;
			if (content != null)
			{
				var signed = content.GetValue(Format.Signed.KEY, default(Hashtable));

				if (signed != null)
				{
					version = signed.GetValue(Format.Signed.Version.KEY, 0);
				}
			}

			return version;
		}

		/// <summary>
		/// Reads the contents from file.
		/// </summary>
		/// <returns>The contents from file.</returns>
		/// <param name="filePath">File path.</param>
		private static Hashtable ReadContentFromFile(string filePath)
		{
			Hashtable content = null;

			try
			{
				string json = null;

				// Returns null for a missing file or for JSON that is not an object. Read or parse
				// errors are rethrown as IOException with the path.
				if (File.Exists(filePath))
				{
					json = File.ReadAllText(filePath, CharacterEncoding);
					if (json != null)
					{
						content = ToHashtable(json);
					}
				}
			}
			catch (Exception ex)
			{
				var message = string.Format("Failed to read content from file (\"{0}\")", filePath);

				throw new IOException(message, ex);
			}

			return content;
		}

		/// <summary>
		/// Sets the signature.
		/// </summary>
		/// <param name="content">Content.</param>
		/// <param name="signature">Signature.</param>
		private static void SetSignature(Hashtable content, byte[] signature)
		{
			if (content != null && signature != null)
			{
				lock (content)
				{
					content[Format.Signature.KEY] = Convert.ToBase64String(signature);
				}
			}
		}

		/// <summary>
		/// Converts a JSON string to a hashtable.
		/// </summary>
		/// <returns>The hashtable.</returns>
		/// <param name="json">Json.</param>
		private static Hashtable ToHashtable(string json)
		{
			return LandanoJson.jsonDecode(json) as Hashtable;
		}

		/// <summary>
		/// Converts a hashtable to a JSON string.
		/// </summary>
		/// <returns>The json string.</returns>
		/// <param name="hashtable">Hashtable.</param>
		/// <param name="sortKeys">If set to <see langword="true"/>, sort keys.</param>
		private static string ToJsonString(Hashtable hashtable, bool sortKeys = false)
		{
			var json = LandanoJson.jsonEncode(hashtable, false, sortKeys);

			return json;
		}

		/// <summary>
		/// Writes the contents to file.
		/// </summary>
		/// <param name="filePath">File path.</param>
		/// <param name="content">Content.</param>
		private static void WriteContentToFile(string filePath, Hashtable content)
		{
			try
			{
				if (content != null && !string.IsNullOrEmpty(filePath))
				{
					var json = ToJsonString(content);

					if (json != null)
					{
						File.WriteAllText(filePath, json, CharacterEncoding);
					}
				}
			}
			catch (Exception ex)
			{
				var message = string.Format("Failed to write content to file (\"{0}\")", filePath);

				throw new IOException(message, ex);
			}
		}

		private byte[] ComputeSignature(Hashtable content, params string[] salts)
		{
			byte[] signature = null;

			if (content != null)
			{
				var input = PrepareHashInput(content, salts);

				// Compute hash based on keys/values.
				if (input != null)
				{
					signature = this.HashAlgorithm.ComputeHash(input);
				}
			}

			return signature;
		}

		/// <summary>
		/// Initializes the content format.
		/// </summary>
		/// <returns>The content format.</returns>
		/// <param name="salts">Salts.</param>
		private Hashtable InitializeContentFormat(params string[] salts)
		{
			// A new file starts signed, with version VALUE and empty data, so its content is
			// consistent before any Load or Save.
			var content = new Hashtable();

			var signedData = new Hashtable();
			signedData[Format.Signed.Data.KEY] = new Hashtable();
			signedData[Format.Signed.Version.KEY] = Format.Signed.Version.VALUE;

			content[Format.Signed.KEY] = signedData;

			var signature = ComputeSignature(content, salts);
			SetSignature(content, signature);

			return content;
		}

		/// <summary>
		/// Determines if the content's signature matches the computed signature from the content.
		/// </summary>
		/// <returns><c>true</c> if the content's signature matches the computed signature from the content;
		///  otherwise, <c>false</c>.</returns>
		/// <param name="content">Content.</param>
		/// <param name="salts">Salts.</param>
		private bool IsSignatureValid(Hashtable content, params string[] salts)
		{
			var isValid = false;

			if (content != null)
			{
				var embeddedSignature = GetEmbeddedSignature(content);

				if (embeddedSignature != null)
				{
					var input = PrepareHashInput(content, salts);

					if (input != null)
					{
						var computedSignature = HashAlgorithm.ComputeHash(input);

						if (computedSignature != null)
						{
							isValid = embeddedSignature.SequenceEqual(computedSignature);
						}
					}
				}
			}

			return isValid;
		}

		/// <summary>
		/// Loads a value associated with a key.
		/// </summary>
		/// <returns>Value.</returns>
		/// <param name="key">Key.</param>
		/// <param name="defaultValue">Default value.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		private T Load<T>(string key, T defaultValue = default(T))
		{
			T value = defaultValue;

			var data = GetSignedDataDictionary(m_Content);

			if (data != null)
			{
				value = data.GetValue<T>(key, defaultValue);
			}

			return value;
		}

		/// <summary>
		/// Prepares the data for hashing
		/// </summary>
		/// <returns>The data for hashing.</returns>
		/// <param name="content">Content.</param>
		/// <param name="salts">Salts.</param>
		private byte[] PrepareHashInput(Hashtable content, params string[] salts)
		{
			byte[] input = null;

			if (content != null)
			{
				// Hash input is PREFIX, version, each key and value in key order, non-empty salts,
				// then SUFFIX. Example: version 2, data {b:1, a:"x"}, salt "s" gives
				// "YOUR_SALT_PREFIX2axb1sYOUR_SALT_SUFFIX". The Signature entry is not included,
				// so writing it leaves the hash unchanged.
				var builder = new StringBuilder();
				builder.Append(SaltTokens.PREFIX);

				// Sign the data itself.
				var signed = content.GetValue(Format.Signed.KEY, default(Hashtable));

				if (signed != null)
				{
					var version = signed.GetValue(Format.Signed.Version.KEY, 0);
					builder.Append(version);

					var data = signed.GetValue(Format.Signed.Data.KEY, default(Hashtable));
					if (data != null)
					{
						// Sorting makes the hash independent of Hashtable enumeration order. A key
						// that is not a string makes the copy into this dictionary throw.
						var sortedData = new SortedDictionary<string, object>();
						CopyEntries(data, sortedData);

						foreach (var kvp in sortedData)
						{
							var v = kvp.Value;
							if (v is double)
							{
								// "R" with the invariant culture gives a round-trippable,
								// culture-independent double text, so the same double always
								// hashes the same.
								builder.AppendFormat(CultureInfo.InvariantCulture, "{0}{1:R}", kvp.Key, v);
							}
							else
							{
								builder.AppendFormat(CultureInfo.InvariantCulture, "{0}{1}", kvp.Key, v);
							}
						}
					}
				}

				if (salts != null)
				{
					// Add salt(s) to further ensure that there are no attempts to re-compute the hash by the user. Ignore null and empty strings.
					for (int i = 0, count = salts.Length; i < count; i++)
					{
						var salt = salts[i];

						// Null and empty salts are skipped, so salts ("a", null) and ("a") produce
						// the same signature.
						if (!string.IsNullOrEmpty(salt))
						{
							builder.Append(salts[i]);
						}
					}
				}

				builder.Append(SaltTokens.SUFFIX);

				var output =  builder.ToString();

				input = CharacterEncoding.GetBytes(output);
			}

			return input;
		}

		/// <summary>
		/// Accepts a file whose signature failed only if it is at version VALUE - 1 and its hash
		/// matches, either with float-exact fractions signed as floats or unchanged. On success it
		/// adopts the content, bumps the version and saves; FileLoaded is not raised on this path,
		/// only FileSaved.
		/// </summary>
		private bool UpgradeFormat(Hashtable content)
		{
			var upgraded = false;

			if (content != null)
			{
				var signedHashtable = content.GetValue(Format.Signed.KEY, default(Hashtable));

				if (signedHashtable != null)
				{
					// Floats that were converted to doubles could break the signature of older saves.
					// To ensure that players have their progress saved, affected saves of the previous
					// version are accepted when their salted hash matches with those values as the floats
					// they were; otherwise the salted hash must match for the save to continue.
					var version = signedHashtable.GetValue(Format.Signed.Version.KEY, 0);
					if (version == Format.Signed.Version.VALUE - 1)
					{
						// Single-precision floats that were converted into double-precision floats are a result
						// of C# wrapping reference objects as doubles when instantiated with the base `object` type.  
						var data = signedHashtable.GetValue(Format.Signed.Data.KEY, default(Hashtable));
						var isAffected = false;

						if (data != null)
						{
							// Fractions that a float holds exactly were signed as that float; whole numbers
							// are signed alike either way.
							var signedAsFloats = new Hashtable(data);
							foreach (DictionaryEntry entry in data)
							{
								// Example: 0.100000001490116 (0.1f widened) round-trips through
								// float, so it is swapped back to 0.1f. 3.0 is skipped because
								// whole numbers format alike. 0.1 as a double does not survive the
								// float cast.
								if (entry.Value is double number && number % 1 != 0 && (float)number == number)
								{
									signedAsFloats[entry.Key] = (float)number;
									isAffected = true;
								}
							}

							if (isAffected)
							{
								// Swap the float copy in only for the check and put the doubles
								// back, so the file is rewritten with the doubles. The version is
								// still VALUE - 1 here, which is what the old hash covered.
								signedHashtable[Format.Signed.Data.KEY] = signedAsFloats;
								isAffected = IsSignatureValid(content, m_Salts);
								signedHashtable[Format.Signed.Data.KEY] = data;
							}
						}

						if (isAffected || IsSignatureValid(content, m_Salts))
						{
							m_Content = content;
							// Bump the version only after validation, because the version is part
							// of the hash input. Save then signs the doubles under the new
							// version.
							signedHashtable[Format.Signed.Version.KEY] = Format.Signed.Version.VALUE;

							Save();

							upgraded = true;
						}
					}
				}
			}

			return upgraded;
		}

		#endregion

		#region Private Classes

		private static class Format
		{
			#region Signature

			public static class Signature
			{
				#region KEY

				public const string KEY = "Signature";

				#endregion
			}

			#endregion

			#region Signed

			public static class Signed
			{
				#region Data

				public static class Data
				{
					#region KEY

					public const string KEY = "Data";

					#endregion
				}

				#endregion

				#region Version

				public static class Version
				{
					#region KEY

					public const string KEY = "Version";

					#endregion

					#region VALUE

					/// <summary>
					/// The version is hashed but Load does not require it to equal VALUE. Only
					/// UpgradeFormat compares it, against VALUE - 1.
					/// </summary>
					public const int VALUE = 2;

					#endregion
				}

				#endregion

				#region KEY

				public const string KEY = "Signed";

				#endregion
			}

			#endregion
		}

		private static class SaltTokens
		{
			#region PREFIX

			/// <summary>
			/// These tokens are part of every signature; changing either one makes every existing
			/// file fail validation.
			/// </summary>
			public const string PREFIX = "YOUR_SALT_PREFIX";

			#endregion

			#region SUFFIX

			public const string SUFFIX = "YOUR_SALT_SUFFIX";

			#endregion
		}

		#endregion
	}
}
