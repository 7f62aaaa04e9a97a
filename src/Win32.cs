/*
 * Finds the current process's main window handle through user32 calls and caches it per process id
 * in a static Hashtable. GetMainHwnd reuses a cached handle while it is still a window. Otherwise
 * it enumerates top-level windows with EnumWindowsProc, which records the first one owned by this
 * process and stops the enumeration.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
 
namespace PriviZo.FlyingText3D {
	internal class Win32
	{
		static Win32() //构造函数，初始化变量
		{
			if(processWnd == null)
			{
				processWnd = new Hashtable();
			}
		}
		/// <summary>
		/// 获取当前程序的MainWindow Handle
		/// </summary>
		/// <returns>MainWindow Handle</returns>
		public static IntPtr GetMainHwnd()
		{
			IntPtr hwnd = IntPtr.Zero;
			uint processId = (uint)Process.GetCurrentProcess().Id;
			//判断是否是本程序
			object value = processWnd[processId];
			if(value != null)
			{
				hwnd = (IntPtr)value;
				if(hwnd != IntPtr.Zero && IsWindow(hwnd)) //判断是否处于开启状态
				{
					return hwnd;
				}
				else
				{
					hwnd = IntPtr.Zero;
				}
			}
			// EnumWindows returns false both on failure and when the callback stops it. The
			// callback clears the last error before stopping, so a zero error code marks a found
			// window; otherwise IntPtr.Zero is returned.
			if(!EnumWindows(new WNDENUMPROC(EnumWindowsProc), processId) && Marshal.GetLastWin32Error() == 0)
			{
				value = processWnd[processId];
				if(value != null)
				{
					hwnd = (IntPtr)value;
				}
			}

			return hwnd;
		}
		//在Delegate处调用
		private static bool EnumWindowsProc(IntPtr hwnd, uint lParam)
		{
			// Only windows without a parent are checked, so only top-level windows can be
			// recorded.
			uint processId = 0;
			//判断是否是MainWindow Handle
			if(GetParent(hwnd) == IntPtr.Zero) //不是子窗口
			{
				GetWindowThreadProcessId(hwnd, ref processId); //根据窗口hwnd，获取进程ID
				if(processId == lParam)
				{
					processWnd[processId] = hwnd;
					SetLastError(0);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Keys are boxed uint process ids, and GetMainHwnd looks up with the same uint type, so
		/// the keys compare equal.
		/// </summary>
		private static Hashtable processWnd;

		[return:MarshalAs(UnmanagedType.Bool)]
		public delegate bool WNDENUMPROC(IntPtr hwnd,uint lParam);
		[DllImport("user32.dll",SetLastError=true)]
		[return:MarshalAs(UnmanagedType.Bool)]
		public static extern bool EnumWindows(WNDENUMPROC lpEnumFunc,uint lParam );
		[DllImport("user32.dll",SetLastError=true)]
		public static extern IntPtr GetParent(IntPtr hWnd);
		[DllImport("user32.dll",EntryPoint="GetWindowThreadProcessId")]
		public static extern uint GetWindowThreadProcessId(IntPtr hWnd,ref uint lpdwProcessId);
		[DllImport("user32.dll",EntryPoint="IsWindow")]
		[return:MarshalAs(UnmanagedType.Bool)]
		public static extern bool IsWindow(IntPtr hWnd);
		[DllImport("kernel32.dll",EntryPoint="SetLastError")]
		public static extern void SetLastError(uint dwErrCode);
	}
}
