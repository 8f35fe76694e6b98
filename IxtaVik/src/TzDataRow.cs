using System;
using System.Collections.Generic;
using System.Data;
namespace IxtaVik
{
  public enum TzTable { Posting, RecurrentTransaction, RecurrentPosting }

  public enum TzPostingType { PcTransaction = 1, PcSkonto, DiscountTiming }

  public enum TzPersonRole { PcDebtor = 2, PcCreditor = 3 }

  public enum TzPeriodType { Days, Monthes }

  public enum TzPostingFilter { postingTypeFID, accountFID, isDebit, amount, fcAmount }

  /// <summary>
  /// Named as the posting fields, so an exported recurrent posting maps onto a posting.
  /// </summary>
  public enum TzRecurrentPostingFilter { postingTypeFID, accountFID, isDebit, amount, fcAmount }

  public enum TzRecurrentTransactionFilter { dateFrom, dateUntil, dateValue, deferralAccountFID, accrualAccountFID }

  public class TzTableProvider
  {
    public static readonly TzTableProvider Instance = new TzTableProvider();

    public string GetTableName(TzTable table)
    {
      return table.ToString();
    }
  }

  /// <summary>
  /// One field value; an empty value reads as 0, false or DateTime.MinValue.
  /// </summary>
  public class TzDataField
  {
    public object Value { get; set; }
    public int IntValue { get { return Convert.ToInt32(Value); } }
    public decimal DecimalValue { get { return Convert.ToDecimal(Value); } }
    public DateTime DateValue { get { return Convert.ToDateTime(Value); } }
    public bool BooleanValue { get { return Convert.ToBoolean(Value); } }
  }

  /// <summary>
  /// A record of a table. Fields are kept by name and made on first use, so rows of different
  /// tables exchange the values of equally named fields.
  /// </summary>
  public class TzDataRow
  {
    readonly TzTable table;
    readonly Dictionary<string, TzDataField> fields = new Dictionary<string, TzDataField>();

    public Guid Guid { get; set; } = Guid.NewGuid();
    public object Tag { get; set; }

    public TzDataRow(TzTable table)
    {
      this.table = table;
    }

    public TzDataField this[Enum field] { get { return this[field.ToString()]; } }

    TzDataField this[string name]
    {
      get
      {
        TzDataField result;
        if(!fields.TryGetValue(name, out result)) fields.Add(name, result = new TzDataField());
        return result;
      }
    }

    /// <summary>
    /// Takes the field values and the Guid of the given row.
    /// </summary>
    public void Import(TzDataRow row)
    {
      foreach(var field in row.fields) this[field.Key].Value = field.Value.Value;
      Guid = row.Guid;
    }

    /// <summary>
    /// Takes the columns of a row of this table (a table named otherwise is refused); the Guid
    /// column only with withGuid.
    /// </summary>
    public void Import(DataRow dataRow, bool withGuid)
    {
      if(dataRow.Table.TableName != TzTableProvider.Instance.GetTableName(table))
        throw new ArgumentException("Import from table '" + dataRow.Table.TableName + "' into '" + table + "'");
      foreach(DataColumn column in dataRow.Table.Columns)
      {
        if(column.ColumnName != nameof(Guid)) this[column.ColumnName].Value = dataRow.IsNull(column) ? null : dataRow[column];
        else if(withGuid) Guid = (Guid)dataRow[column];
      }
    }

    /// <summary>
    /// A table named after this row's table, with the Guid and every field as columns and this row.
    /// </summary>
    public DataTable ExportToDataTable()
    {
      DataTable result = new DataTable(TzTableProvider.Instance.GetTableName(table));
      List<object> values = new List<object> { Guid };
      result.Columns.Add(nameof(Guid), typeof(Guid));
      foreach(var field in fields)
      {
        result.Columns.Add(field.Key, typeof(object));
        values.Add(field.Value.Value ?? DBNull.Value);
      }
      result.Rows.Add(values.ToArray());
      return result;
    }
  }

  public class TzDataTable
  {
    public readonly TzTable Table;
    public readonly List<TzDataRow> Rows = new List<TzDataRow>();

    public TzDataTable(TzTable table)
    {
      Table = table;
    }
  }

  public class TzRecurrentTransactionDataRow : TzDataRow
  {
    public TzRecurrentTransactionDataRow() : base(TzTable.RecurrentTransaction) { }
  }

  public class TzRecurrentPostingDataRow : TzDataRow
  {
    /// <summary>Caller's link to the source line, handed on to the postings as Tag.</summary>
    public object LinkTag { get; set; }

    public TzRecurrentPostingDataRow() : base(TzTable.RecurrentPosting) { }
  }
}
