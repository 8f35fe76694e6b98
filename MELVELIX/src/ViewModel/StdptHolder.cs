/*
 * Wraps one stdpt entity so a view can bind to its fields. Each property reads and writes straight
 * through to a field of the wrapped object. A change notification is raised only when the new
 * value differs from the stored one. StdPt must be assigned before any property is used, because
 * every accessor dereferences it.
 */
using BDEModel;

namespace MELVELIX.ViewModel
{
  public class StdptHolder : BaseViewModel
  {
    /// <summary>
    /// Replacing the wrapped entity itself raises no notification, so bound views keep their old
    /// values until they read the properties again.
    /// </summary>
    public stdpt StdPt { get; set; }
    public int Id
    {
      get => StdPt.stdpt_id;
      set
      {
        if (StdPt.stdpt_id != value)
        {
          StdPt.stdpt_id = value;
          OnPropertyChanged(() => Id);
        }
      }
    }
    public System.DateTime? Datum
    {
      get => StdPt.stdpt_datum;
      set
      {
        if (StdPt.stdpt_datum != value)
        {
          StdPt.stdpt_datum = value;
          OnPropertyChanged(() => Datum);
        }
      }
    }
    public double? CalcStd
    {
      get => StdPt.stdpt_calcstd;
      set
      {
        if (StdPt.stdpt_calcstd != value)
        {
          StdPt.stdpt_calcstd = value;
          OnPropertyChanged(() => CalcStd);
        }
      }
    }
    public double? SollStd
    {
      get => StdPt.stdpt_sollstd;
      set
      {
        if (StdPt.stdpt_sollstd != value)
        {
          StdPt.stdpt_sollstd = value;
          OnPropertyChanged(() => SollStd);
        }
      }
    }
    public string Bem
    {
      get => StdPt.stdpt_bemerkung;
      set
      {
        if (StdPt.stdpt_bemerkung != value)
        {
          StdPt.stdpt_bemerkung = value;
          OnPropertyChanged(() => Bem);
        }
      }
    }
    
    public int? AbschnittId
    {
      get => StdPt.art_id_projab;
      set
      {
        if (StdPt.art_id_projab != value)
        {
          StdPt.art_id_projab = value;
          OnPropertyChanged(() => AbschnittId);
        }
      }
    }
  }
}
