/*
 * Declares a COM dispatch interface for document events so that a managed sink can receive them
 * through IDispatch. Each method's DispId is the dispatch number the event source calls, so those
 * numbers decide which handler runs, not the method names or their order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;


namespace Bribevo.Excel.Events
{
	/// <summary>
	/// The interface identifier must match the source's event interface, or a connection point will
	/// not accept the sink.
	/// </summary>
	[Guid("00024411-0000-0000-C000-000000000046")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
	[ComImport]
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDocEvents
	{
		[DispId(1543)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SelectionChange([In][MarshalAs(UnmanagedType.Interface)] object target);

		/// <summary>
		/// A handler that sets the by-ref cancel argument to true asks the source to suppress its
		/// default double-click action. BeforeRightClick works the same way.
		/// </summary>
		[DispId(1537)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void BeforeDoubleClick([In][MarshalAs(UnmanagedType.Interface)] object target, [In] ref bool cancel);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(1534)]
		void BeforeRightClick([In][MarshalAs(UnmanagedType.Interface)] object target, [In] ref bool cancel);

		[DispId(304)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void Activate();

		[DispId(1530)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void Deactivate();

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(279)]
		void Calculate();

		[DispId(1545)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void Change([In][MarshalAs(UnmanagedType.Interface)] object target);

		[DispId(1470)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void FollowHyperlink([In][MarshalAs(UnmanagedType.Interface)] object target);

		[DispId(2156)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void PivotTableUpdate([In][MarshalAs(UnmanagedType.Interface)] object target);
	}

}
