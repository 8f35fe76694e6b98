/*
 * Contract exposing a selected int, an InsertFiles flag and a get-only list of txt rows.
 */
using BDEModel;
using System.Collections.Generic;

namespace MELVELIX.ViewModel
{
    public interface IDokType
    {
        int SelectedType { get; set; }
        bool InsertFiles { get; set; }
        List<txt> DokTypes { get; }
    }
}
