/*
 * String helpers of the game: Encrypt/Decrypt for the files the game saves (AES, Base64 text),
 * Parse for CSV text, and isBogus for a texture that a failed download left behind.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace UnityExtensions
{
	public static class EncryptionExtensions
	{
		/// <summary>
		/// The AES key of the save files: a hash of the game's name.
		/// </summary>
		private static readonly byte[] s_key = SHA256.HashData(Encoding.UTF8.GetBytes("ObriTro.SaveData"));

		/// <summary>
		/// Returns Base64 text of a random IV followed by the AES-CBC cipher of the UTF-8 text.
		/// </summary>
		public static string Encrypt(this string text)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = s_key;
				aes.GenerateIV();
				byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text ?? string.Empty), aes.IV);
				byte[] all = new byte[aes.IV.Length + cipher.Length];
				aes.IV.CopyTo(all, 0);
				cipher.CopyTo(all, aes.IV.Length);
				return Convert.ToBase64String(all);
			}
		}

		/// <summary>
		/// Reverses Encrypt; text that is not such a cipher gives an empty string.
		/// </summary>
		public static string Decrypt(this string text)
		{
			try
			{
				byte[] all = Convert.FromBase64String(text.Trim());
				using (Aes aes = Aes.Create())
				{
					aes.Key = s_key;
					int ivLength = aes.BlockSize / 8;
					if (all.Length <= ivLength)
					{
						return string.Empty;
					}
					byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(all, ivLength, all.Length - ivLength),
						new ReadOnlySpan<byte>(all, 0, ivLength));
					return Encoding.UTF8.GetString(plain);
				}
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Splits CSV text into rows of cells. A quoted cell may hold commas, line breaks and
		/// doubled quotes; blank lines are skipped.
		/// </summary>
		public static List<List<string>> Parse(this string text)
		{
			List<List<string>> rows = new List<List<string>>();
			List<string> row = new List<string>();
			StringBuilder cell = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c != '"')
						cell.Append(c);
					else if (i + 1 < text.Length && text[i + 1] == '"')
						cell.Append(text[++i]);
					else
						quoted = false;
				}
				else if (c == '"')
					quoted = true;
				else if (c == ',')
				{
					row.Add(cell.ToString());
					cell.Length = 0;
				}
				else if (c == '\n' || c == '\r')
				{
					if (row.Count > 0 || cell.Length > 0)
					{
						row.Add(cell.ToString());
						rows.Add(row);
						row = new List<string>();
						cell.Length = 0;
					}
				}
				else
					cell.Append(c);
			}
			if (row.Count > 0 || cell.Length > 0)
			{
				row.Add(cell.ToString());
				rows.Add(row);
			}
			return rows;
		}

		/// <summary>
		/// True for the 8x8 "?" texture the engine gives when a download is not an image.
		/// </summary>
		public static bool isBogus(this Texture2D texture)
		{
			return texture == null || (texture.width == 8 && texture.height == 8);
		}
	}
}
