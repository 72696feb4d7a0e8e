/*
 * Minimal GUI support: Gui.Initialize only sets a one-time static flag, and ActionGroups looks
 * groups up by a type's full name or by name, returning null in both cases.
 */
using System;
using System.Resources;
using Gtk;

namespace Stetic {
	internal class Gui
	{
		static bool initialized;

		internal static void Initialize (Gtk.Widget iconRenderer)
		{
			if (!initialized) {
				initialized = true;
			}
		}
	}
	
	internal class ActionGroups
	{
		public static ActionGroup GetActionGroup (Type type)
		{
			return GetActionGroup (type.FullName);
		}
		
		public static ActionGroup GetActionGroup (string name)
		{
			return null;
		}
	}
}
