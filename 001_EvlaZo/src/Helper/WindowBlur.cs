/*
 * Enumerates window backdrop kinds and defines a record that pairs a composition attribute with a
 * data pointer and its byte size.
 */
using System;
using System.Windows;

namespace EvlaZo.Helper
{
	public enum WindowBackdrop
	{
		Auto,
		None,

		MainWindow,

		TransientWindow,

		TabbedWindow,
	}
	public enum WindowCompositionAttribute
	{
		WcaAccentPolicy = 19,
	}

	public struct WindowCompositionAttributeData
	{
		public WindowCompositionAttribute Attribute;

		public IntPtr  DataPointer;

		public uint DataSize;
	}
}
