/*
 * Property bag with no behavior that carries the inputs and results of a SharePoint action: ids,
 * page name, type and template, project and personal document lists, deletion flags, a new name,
 * and error state in Error, Msg and Ex.
 */
using System;
using System.Collections.Generic;
using BDEModel;

namespace MELVELIX.Utilities
{
    public class SharepointActionParameter
    {
        public int Id { get; set; }
        public string PageName { get; set; }
        public object SDokId { get; set; }
        public List<dok> ProjDokList { get; set; }
        public List<perdok> PerDokList { get; set; }
        public string PageType { get; set; }
        public string PageTemplate { get; set; }
        public bool Error { get; set; }
        public string Msg { get; set; }
        public Exception Ex { get; set; }
        public bool DeleteFiles { get; set; }
        public bool DeleteDbEntryOnError { get; set; }
        public ViewModel.DokHolder DokH { get; set; }
        public string NewName { get; set; }

    }
}
