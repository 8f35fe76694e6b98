using System.Collections.Generic;
using System.Linq;
using MELVELIX.ViewModel;
using MELVELIX.View;

namespace MELVELIX.Utilities
{
	/// <summary>
	/// Ties one open disposition window to its project id and its own planning cache.
	/// </summary>
	internal class DispositionWindowHolder
	{
		private int? _projId;
		private DispositionWindow _dispositionWindow;
		private PlanningCache _planningCache;

		public DispositionWindowHolder(int? projId, DispositionWindow projWindow, PlanningCache planningCache)
		{
			_projId = projId;
			_dispositionWindow = projWindow;
			_planningCache = planningCache;
		}

		public int? projId
		{
			get { return _projId; }
		}

		public DispositionWindow projWindow
		{
			get { return _dispositionWindow; }
		}

		public PlanningCache planningCache
		{
			get { return _planningCache; }
		}
	}

	/// <summary>
	/// At most one entry per project id; a null id is a valid key of its own.
	/// </summary>
	internal static class DispositionWindowManager
	{
		private static List<DispositionWindowHolder> _openDispositionWindows = new List<DispositionWindowHolder>();

		public static void addWindow(int? projId, DispositionViewModel dispositionViewModel)
		{
			// An already open window for the project is brought forward instead of opening a
			// second one.
			var window = _openDispositionWindows.Where(w => w.projId == projId).FirstOrDefault();


			if(window != null )
			{
				// Minimiert? Wieder herstellen
				if (window.projWindow.WindowState == System.Windows.WindowState.Minimized)
					window.projWindow.WindowState = System.Windows.WindowState.Normal;

				window.projWindow.Show();
				window.projWindow.Activate();
			}
			else
			{
				DispositionWindow dispositionWindow = new DispositionWindow(projId, dispositionViewModel);
				PlanningCache cache = new PlanningCache();
				// Registered before Update so that cells asking getCache during the update find
				// this cache.
				_openDispositionWindows.Add(new DispositionWindowHolder(projId, dispositionWindow, cache));
				dispositionViewModel.Update(projId);
				dispositionWindow.Title = dispositionViewModel.Titel;
				dispositionWindow.Show();
			}
		}

		/// <summary>
		/// Must be called when a window closes, otherwise addWindow would reuse the closed window.
		/// </summary>
		public static void removeWindow(int? projId)
		{
			var window = _openDispositionWindows.Where(w => w.projId == projId).FirstOrDefault();

			if (window != null)
			{
				_openDispositionWindows.Remove(window);
			}
		}

		public static PlanningCache getCache(int? projId)
		{
			// Null when no window for the project is open.
			return _openDispositionWindows.Where(p => p.projId == projId).FirstOrDefault()?.planningCache;

		}
	}
}
