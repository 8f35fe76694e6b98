/*
 * Declares, inside the partial main window view model, a public delegate type for methods that
 * take one Constants.OutlookBarMainItems value and return nothing.
 */
using MELVELIX.Utilities;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using Telerik.Windows.Controls.GridView;
using System.Data.Services.Client;
using System.Windows;
using System.Printing;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Controls;
using BDEModel;
using System.Security.Cryptography;
using GemBox.Spreadsheet;
using System.Collections.Concurrent;
using System.IO.Compression;

namespace MELVELIX.ViewModel
{
    public partial class MainWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// Because it is nested, code outside the class refers to it as
        /// MainWindowViewModel.SelectOutlookItemDelegate.
        /// </summary>
        public delegate void SelectOutlookItemDelegate(Constants.OutlookBarMainItems item);
    }
}
