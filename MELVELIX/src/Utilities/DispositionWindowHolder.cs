using System.Collections.Generic;
using System.Linq;
using MELVELIX.ViewModel;
using MELVELIX.View;

namespace MELVELIX.Utilities
{
	/// <summary>
	/// Ties one open disposition window to its project id and site and its own planning cache.
	/// </summary>
	internal class DispositionWindowHolder
	{
		private int? _projId;
		private int _standortId;
		private DispositionWindow _dispositionWindow;
		private PlanningCache _planningCache;

		public DispositionWindowHolder(int? projId, int standortId, DispositionWindow projWindow, PlanningCache planningCache)
		{
			_projId = projId;
			_standortId = standortId;
			_dispositionWindow = projWindow;
			_planningCache = planningCache;
		}

		public int? projId
		{
			get { return _projId; }
		}

		public int standortId
		{
			get { return _standortId; }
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
	/// At most one entry per project id and site; the site overviews (null id) get one window
	/// each.
	/// </summary>
	internal static class DispositionWindowManager
	{
		private static List<DispositionWindowHolder> _openDispositionWindows = new List<DispositionWindowHolder>();

		public static void addWindow(int? projId, DispositionViewModel dispositionViewModel)
		{
			// An already open window for the project is brought forward instead of opening a
			// second one.
			var window = _openDispositionWindows.Where(w => w.projId == projId && w.standortId == dispositionViewModel.StandortId).FirstOrDefault();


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
				_openDispositionWindows.Add(new DispositionWindowHolder(projId, dispositionViewModel.StandortId, dispositionWindow, cache));
				dispositionViewModel.Update(projId);
				dispositionWindow.Title = dispositionViewModel.Titel;
				dispositionWindow.Show();
			}
		}

		/// <summary>
		/// Must be called when a window closes, otherwise addWindow would reuse the closed window.
		/// </summary>
		public static void removeWindow(int? projId, int standortId)
		{
			var window = _openDispositionWindows.Where(w => w.projId == projId && w.standortId == standortId).FirstOrDefault();

			if (window != null)
			{
				_openDispositionWindows.Remove(window);
			}
		}

		public static PlanningCache getCache(int? projId, int standortId)
		{
			// Null when no window for the project and site is open.
			return _openDispositionWindows.Where(p => p.projId == projId && p.standortId == standortId).FirstOrDefault()?.planningCache;

		}

		/// <summary>
		/// The cache of the window whose grid holds the row.
		/// </summary>
		public static PlanningCache getCache(PlanningRow row)
		{
			return _openDispositionWindows.Where(p => p.planningCache.Model?.Rows == row.Table).FirstOrDefault()?.planningCache;
		}
	}
}
