/*
 * Wraps one txt entity for binding. Each property forwards to a field of the wrapped object and
 * raises a change notification only when the value actually changes. Txt must be assigned before
 * any property is used, because every accessor dereferences it.
 */
using GalaSoft.MvvmLight.Command;
using BDEModel;

namespace MELVELIX.ViewModel
{
  public class TxtHolder : BaseViewModel
  {
    /// <summary>
    /// Replacing the wrapped entity raises no notification, so bound views keep their old values
    /// until they read again.
    /// </summary>
    public txt Txt { get; set; }
    public int TxtId
    {
      get => Txt.txt_id;
      set
      {
        if (Txt.txt_id != value)
        {
          Txt.txt_id = value;
          OnPropertyChanged(() => TxtId);
        }
      }
    }

    public string TxtName
    {
      get => Txt.txt_name;
      set
      {
        if (Txt.txt_name != value)
        {
          Txt.txt_name = value;
          OnPropertyChanged(() => TxtName);
        }
      }
    }
    public string TxtKurz
    {
      get => Txt.txt_kurzbez;
      set
      {
        if (Txt.txt_kurzbez != value)
        {
          Txt.txt_kurzbez = value;
          OnPropertyChanged(() => TxtKurz);
        }
      }
    }
    public int? TxtSort
    {
      get => Txt.txt_sort;
      set
      {
        if (Txt.txt_sort != value)
        {
          Txt.txt_sort = value;
          OnPropertyChanged(() => TxtSort);
        }
      }
    }
    public string TxtArt
    {
      get => Txt.txt_art;
      set
      {
        if (Txt.txt_art != value)
        {
          Txt.txt_art = value;
          OnPropertyChanged(() => TxtArt);
        }
      }
    }
    public string TxtSys
    {
      get => Txt.txt_sys;
      set
      {
        if (Txt.txt_sys != value)
        {
          Txt.txt_sys = value;
          OnPropertyChanged(() => TxtSys);
        }
      }
    }
    public string TxtIcon
    {
      get => Txt.txt_icon;
      set
      {
        if (Txt.txt_icon != value)
        {
          Txt.txt_icon = value;
          OnPropertyChanged(() => TxtIcon);
        }
      }
    }

    /// <summary>
    /// A plain flag with no link to Txt. Changing it raises no notification, so bindings do not see
    /// later changes.
    /// </summary>
    public bool IsEnabled { get; set; }

  }
}
