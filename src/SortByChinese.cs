using UnityEngine;

namespace PriviZo.FlyingText3D
{
	//字体名排序 先数字 后汉字
	public class SortByChinese : System.IComparable {
		/// <summary>
		/// This value is returned for "this sorts after the other", so flipping it to -1 reverses
		/// the whole order.
		/// </summary>
		int _SortNumber = 1;  //1是升序  -1是降序
		public string Name{
			set;
			get;
		}
		public bool IncreasingSort{
			set{
				if(value){
					_SortNumber = 1;
				}else{
					_SortNumber = -1;
				}
			}
			get{
				if(_SortNumber > 0)
					return true;
				else
					return false;
			}
		}
		public int CompareTo(object obj) {
			SortByChinese other=obj as SortByChinese;   
			string strA=other.Name;
			string strB=Name;
			if(strA==null)
			{
				strA="";
			}
			if(strB==null)
			{
				strB="";
			}
			int iA=strA.Length,iB=strB.Length,i,j;
			int iLen=System.Math.Min(iA,iB);
			for(i=0;i<iLen;i++)  
			{
				// Note the swap: strA is the other object, so a higher rank in the other name puts
				// this one first.
				j=GetSpellByOneChar(strA[i]);
				int k=GetSpellByOneChar(strB[i]);
				
				if(j>k)
					return -_SortNumber; 
				if(k>j)
					return _SortNumber; 
			}
			// With equal prefixes the shorter name comes first; equal names compare as 0.
			if(iA>iB)
				return -_SortNumber;
			return iA<iB ? _SortNumber : 0;
		}
		
		public static int GetSpellByOneChar(char onechar) {
			string str=onechar.ToString();
			// Ranks a character by its bytes in code page 936 (GB2312/GBK): double-byte characters are
			// matched against fixed code ranges and get 200 + a letter index (0 if none matches);
			// single bytes rank by byte value, with lowercase moved into the uppercase range.
			System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
			byte[] bytes=System.Text.Encoding.GetEncoding(936).GetBytes(str);
			if(bytes.Length>1)
			{
				int area=bytes[0];
				int pos=bytes[1];
				int code=(area<<8)+pos;
				int[] areacode={45217,45253,45761,46318,46826,47010,47297,47614,48119,48119,49062,49324,49896,50371,50614,50622,50906,51387,51446,52218,52698,52698,52698,52980,53689,54481};
				for(int i=0;i<26;i++)  
				{
					int max=55290;
					if(i!=25)max=areacode[i+1];
					if(areacode[i]<=code && code<max)
					{
						return i+200;
					}
				}
				return 0;
			}
			else if (bytes.Length == 1) {
				if(bytes[0]>96&&bytes[0]<123)
				{
					// Lowercase letters are folded to uppercase, so the comparison ignores case
					// for ASCII.
					return bytes[0]-32;
				}
				return bytes[0];
			}
			return int.MaxValue;
		}
	}
}
