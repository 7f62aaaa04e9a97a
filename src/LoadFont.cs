/*
 * Builds the font catalogue. Load opens each font file from InstallFreetype.GetFontPath, plus any
 * in-memory font data, with FreeType, reads its localized full names and keys a SharpFontInfo by
 * one display name per font. Duplicate display names are dropped, and system fonts must also match
 * an OS-installed name. SortFontByName then reorders the entries, renumbers indexInList and remaps
 * HistoryFont.histroyFonts to the new numbers. Load then picks Text3DSetting.FontName from a fixed
 * family list or a fallback.
 */
using UnityEngine;
using System.Linq;
using SharpFont;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;
using System.Text;
using System.Xml.Serialization;
using Quad = System.Collections.Generic.KeyValuePair<UnityEngine.UIVertex, UnityEngine.UIVertex>;
namespace PriviZo.FlyingText3D
{
	public class LoadFont
	{
		/// <summary>
		/// Shared FreeType library, created on the first Load and reused by later calls; every Face
		/// kept inside a SharpFontInfo is opened from it.
		/// </summary>
		public static Library library = null;

		public static string[] DefaultFontNameOrder
		{
			get
			{
				return new string[] {
					"Microsoft YaHei",
					"SimSun",
					"SimHei",
					"KaiTi",
					"Arial",
				};
			}
		}

		//1033 英文 
		//1028 繁体中文
		//3076 中文（中国香港特别行政区)
		//2052 简体中文（中国大陆）
		//4100 简体中文（新加坡）

		public static int[] DisplayOrder
		{
			// Language IDs that GetDisplayName tries in order: the first one a font has a full
			// name for becomes its display name, so a listed Chinese name wins over the 1033
			// English name, which is not in the list.
			get
			{
				return new int[] { 2052, 1028, 3076, 5124, 4100 };
			}
		}

		public static Dictionary<string, SharpFontInfo> Load(List<byte[]> fontsByte = null)
		{
			int bundledFontCount;
			int systemFontCount;
			// Entries below bundledFontCount are bundled fonts; those after them are system fonts
			// and are filtered more strictly.
			List<string> fontPathList = InstallFreetype.GetFontPath(out bundledFontCount, out systemFontCount);
			Dictionary<string, SharpFontInfo> fontInfoDic = new Dictionary<string, SharpFontInfo>(fontPathList.Count);
			List<string> listDisplayName = new List<string>(fontPathList.Count);
			List<string> sysFontNames = new List<string>(UnityEngine.Font.GetOSInstalledFontNames());

			List<SortByChinese> listSortName = new List<SortByChinese>(fontPathList.Count);

			try
			{
				if (library == null)
				{
					library = new Library();
				}
			}
			catch (Exception ex)
			{
				Log.LogError(ex);
			}

			// Only the first kept font of each family is recorded here, and only the default-font
			// choice reads this map.
			Dictionary<string, string> dicFamilyNameToDisplayName = new Dictionary<string, string>(fontPathList.Count);
			Dictionary<int, string> languageFullName = new Dictionary<int, string>();
			int fontCount = 0;
			for (int i = 0; i < fontPathList.Count; i++)
			{
				try
				{
					// The path is re-encoded through the default code page and read back through it,
					// so non-ASCII characters, such as a Chinese folder name, reach FreeType.
					var path = Encoding.Default.GetString(Encoding.Default.GetBytes(fontPathList[i]));
					// A kept face is not disposed here, because SharpFontInfo.SetFont takes it
					// over and DisposeFace releases it; rejected and duplicate faces are disposed
					// before continue. An exception for an entry, such as an unreadable file,
					// skips that entry.
					Face face = new Face(library, path);
					//不加载非语言包识别的字体，但是显示在字体库中
					if (i < bundledFontCount || sysFontNames.Contains(face.FamilyName))//private font  or system  match, don't use src data info
					{
						// GetFontNames assigns a new dictionary on each call; SetFont stores that
						// reference as allFullName, so each kept font keeps its own names.
						GetFontNames(ref languageFullName, face);
						//不加载非语言包配置的字体
						if (i >= bundledFontCount)
						{
							// A system font is kept only if one of its localized full names
							// matches an OS-installed font name; otherwise it is skipped.
							var fullNameInstalled = false;
							for (int j = 0; j < languageFullName.Count; j++)
							{
								if (sysFontNames.Contains(languageFullName.ElementAt(j).Value))
								{
									fullNameInstalled = true;
									break;
								}
							}
							if (fullNameInstalled == false)
							{
								face.Dispose();
								continue;
							}
						}
						// With names {1033: family name, 2052: a Chinese full name}, the display
						// name is the Chinese one; of two files giving the same display name, only
						// the first one met is kept.
						string displayName = GetDisplayName(languageFullName);
						if (listDisplayName.Contains(displayName))//不重复添加
						{
							face.Dispose();
							continue;
						}

						if (!dicFamilyNameToDisplayName.ContainsKey(face.FamilyName))
							dicFamilyNameToDisplayName[face.FamilyName] = displayName;

						SharpFontInfo fontInfo = new SharpFontInfo();
						fontInfo.SetFont(face, fontPathList[i], languageFullName);
						fontInfo.indexInList = fontCount++;
						fontInfo.displayName = displayName;

						if (!fontInfoDic.ContainsKey(displayName))
						{
							fontInfoDic[displayName] = fontInfo;
							listDisplayName.Add(displayName);
							SortByChinese sc = new SortByChinese();
							sc.Name = displayName;
							listSortName.Add(sc);
						}
					}
					else
					{
						face.Dispose();
					}
				}
				catch
				{
				}
			}

			if (fontsByte != null)
			{
				for (int i = 0; i < fontsByte.Count; i++)
				{
					// In-memory fonts open face 0 of each byte array, get an empty path and are
					// not checked against installed names; this loop has no try, so a failure here
					// leaves Load with an exception.
					Face face = new Face(library, fontsByte[i], 0);
					GetFontNames(ref languageFullName, face);
					string displayName = GetDisplayName(languageFullName);
					if (listDisplayName.Contains(displayName))//不重复添加
					{
						face.Dispose();
						continue;
					}

					if (!dicFamilyNameToDisplayName.ContainsKey(face.FamilyName))
						dicFamilyNameToDisplayName[face.FamilyName] = displayName;

					SharpFontInfo fontInfo = new SharpFontInfo();
					fontInfo.SetFont(face, "", languageFullName);
					fontInfo.indexInList = fontCount++;
					fontInfo.displayName = displayName;

					if (!fontInfoDic.ContainsKey(displayName))
					{
						fontInfoDic[displayName] = fontInfo;
						listDisplayName.Add(displayName);
						SortByChinese sc = new SortByChinese();
						sc.Name = displayName;
						listSortName.Add(sc);
					}
				}
			}
			Dictionary<string, SharpFontInfo> fontInfoDicSort = SortFontByName(fontInfoDic, listSortName);
			// 默认字体
			bool defaultFontSet = false;
			for (var i = 0; i < DefaultFontNameOrder.Length; i++)
			{
				if (dicFamilyNameToDisplayName.ContainsKey(DefaultFontNameOrder[i]))
				{
					Text3DSetting.FontName = dicFamilyNameToDisplayName[DefaultFontNameOrder[i]];
					defaultFontSet = true;
					break;
				}
			}

			if (!defaultFontSet)
			{
				if (fontInfoDicSort.Count > 0)
				{
					Text3DSetting.FontName = dicFamilyNameToDisplayName.ElementAt(0).Value;
				}
				else
				{
					Text3DSetting.FontName = "";
					Log.LogError("设置默认字体：系统没有字体！");
				}
			}
			Log.LogInfo(string.Format("设置默认字体：{0}", Text3DSetting.FontName));
			return fontInfoDicSort;
		}

		//返回排序完毕 而且把默认字体放在前面的Dictionary
		public static Dictionary<string, SharpFontInfo> SortFontByName(Dictionary<string, SharpFontInfo> oldFontInfo, List<SortByChinese> listSortName)
		{
			listSortName.Sort();

			int sortedIndex = 0;
			Dictionary<string, SharpFontInfo> newFontInfo = new Dictionary<string, SharpFontInfo>();
			Dictionary<int, int> reIndex = new Dictionary<int, int>();
			// 比较是否为汉字，汉字排到后面，因为Arial字体很多是没有汉字的，用Arial可以显示出来..
			for (int i = 0; i < listSortName.Count; i++)
			{
				// The first pass takes names whose first character encodes to more than one byte
				// under Encoding.Default and gives them the lowest indices; the second pass
				// appends the rest. Each pass keeps the order from Sort.
				byte[] firstCharBytes = Encoding.Default.GetBytes(listSortName[i].Name[0].ToString());
				if (firstCharBytes.Length > 1)
				{
					SharpFontInfo sfi = oldFontInfo[listSortName[i].Name];

					//HistoryFont历史记录排序
					if (HistoryFont.histroyFonts.Contains(sfi.indexInList))
					{
						// reIndex maps a position in the history list to the font's new index; a
						// history entry whose old index matches no font gets no entry and is
						// dropped.
						reIndex[HistoryFont.histroyFonts.IndexOf(sfi.indexInList)] = sortedIndex;
					}

					sfi.indexInList = sortedIndex++;
					newFontInfo[listSortName[i].Name] = sfi;
				}
			}

			for (int i = 0; i < listSortName.Count; i++)
			{
				byte[] firstCharBytes = Encoding.Default.GetBytes(listSortName[i].Name[0].ToString());
				if (firstCharBytes.Length <= 1)
				{
					SharpFontInfo sfi = oldFontInfo[listSortName[i].Name];

					//HistoryFont历史记录排序
					if (HistoryFont.histroyFonts.Contains(sfi.indexInList))
					{
						reIndex[HistoryFont.histroyFonts.IndexOf(sfi.indexInList)] = sortedIndex;
					}

					sfi.indexInList = sortedIndex++;
					newFontInfo[listSortName[i].Name] = sfi;
				}
			}

			//HistoryFont历史记录排序
			reIndex = reIndex.OrderBy(o => o.Key).ThenBy(o => o.Key).ThenBy(p => p.Value).ToDictionary(o => o.Key, p => p.Value);
			// History [5, 2], where old index 5 becomes 3 and old index 2 becomes 0, gives reIndex
			// {0: 3, 1: 0}; sorted by key, the history becomes [3, 0] and keeps its order.
			HistoryFont.histroyFonts = reIndex.Values.ToList();

			return newFontInfo;
		}

		/// <summary>
		/// Collects full names (TrueType name ID 4) from Microsoft-platform records with encoding
		/// ID 1, decoded as UTF-16 big-endian and keyed by language ID. The family name is stored
		/// under 1033 first, and an English record overwrites it; a non-sfnt face ends with only
		/// the family name.
		/// </summary>
		private static void GetFontNames(ref Dictionary<int, string> languageFullName, Face face)
		{
			languageFullName = new Dictionary<int, string>();
			//英文默认
			languageFullName[1033] = face.FamilyName;

			if (face.IsSfnt)
			{
				uint sfntNameCount = face.GetSfntNameCount();
				for (uint i = 0; i < sfntNameCount; i++)
				{
					SharpFont.TrueType.SfntName name = face.GetSfntName(i);
					if (name.NameId == 4 && name.PlatformId == SharpFont.TrueType.PlatformId.Microsoft)
					{
						if (name.EncodingId == 1)
						{
							byte[] data = new byte[name.StringLen];
							for (int j = 0; j < data.Length; j++)
							{
								data[j] = Marshal.ReadByte(name.StringPtr, j);
							}
							languageFullName[name.LanguageId] = Encoding.BigEndianUnicode.GetString(data);
						}
					}
				}
			}
		}

		/// <summary>
		/// TryGetValue leaves value null on a miss, so if no listed language is found, or the one
		/// found is empty, the first enumerated entry is used instead.
		/// </summary>
		private static string GetDisplayName(Dictionary<int, string> languageFullName)
		{
			//英文默认
			string value = string.Empty;
			int[] displayOrder = DisplayOrder;
			for (int i = 0; i < displayOrder.Length; i++)
			{
				if (languageFullName.TryGetValue(displayOrder[i], out value) == true)
				{
					break;
				}
			}
			if (string.IsNullOrEmpty(value))
			{
				if (languageFullName.Count > 0)
				{
					value = languageFullName.ElementAt(0).Value;
				}
			}
			return value;
		}
	}
}
