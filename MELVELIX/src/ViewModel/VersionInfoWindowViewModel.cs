/*
 * Loads every versioninfo record once, in the constructor, sorted by version in descending order.
 */
using System.Collections.Generic;
using System.Linq;
using MELVELIX.Service;
using BDEModel;

namespace MELVELIX.ViewModel
{
	public class VersionInfoWindowViewModel
	{
		public List<versioninfo> VersionsInfos { get; set; }

		public VersionInfoWindowViewModel()
		{
			VersionsInfos = DBService.BDE.versioninfo.OrderByDescending(o => o.versioninfo_version).ToList();
		}
	}
}
