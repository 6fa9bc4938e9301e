/*
 * Declares a COM interop view of a Windows Script Host shortcut object so managed code can fill in
 * its properties and persist it. Instances come from COM rather than managed construction, and
 * setting properties only changes the object until Save runs.
 */
namespace IWshRuntimeLibrary
{
	using System;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// TypeIdentifier lets this embedded copy match the COM type by its GUID, and ComImport means
	/// no managed class implements it.
	/// </summary>
	[DefaultMember("FullName"), Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"), TypeIdentifier]
	[ComImport]
	public interface IWshShortcut
	{
		/// <summary>
		/// Read-only; DispId 0 makes it the default member named above.
		/// </summary>
		[DispId(0)]
		string FullName { [DispId(0), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

		/// <summary>
		/// Strings cross as BSTR in both directions.
		/// </summary>
		[DispId(0x3e9)]
		string Description { [DispId(0x3e9), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x3e9), MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

		[DispId(0x3eb)]
		string IconLocation { [DispId(0x3eb), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x3eb), MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

		[DispId(0x3ed)]
		string TargetPath { [DispId(0x3ed), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x3ed), MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

		[DispId(0x3ee)]
		int WindowStyle { [DispId(0x3ee), MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(0x3ee), MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

		[DispId(0x3ef)]
		string WorkingDirectory { [DispId(0x3ef), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0x3ef), MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

		/// <summary>
		/// Call after setting properties, since nothing is written before this.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall), DispId(0x7d1)]
		void Save();
	}
}
