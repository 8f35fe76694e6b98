using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
namespace IxtaVik
{
  /// <summary>
  /// Представляет активную запись повторяемой операции в runtime.
  /// Предоставляет методы для расчёта сумм проводок и получения табличной части.
  /// </summary>
  public class TzRecurrentTransaction : TzRecurrentTransactionDataRow
  {
    /// <summary>Активная табличная часть проводок повторяемой операции</summary>
    private List<TzRecurrentPosting> m_postings = null;

    /// <summary>
    /// Создаёт активную запись повторяемой операции на основе указанных данных.
    /// Инициализирует заголовок повторяемой операции и проверяет корректность периода действия.
    /// Табличная часть операции создаётся пустой.
    /// </summary>
    /// <param name="dateFrom">Дата начала действия повторяемой операции</param>
    /// <param name="dateUntil">Дата окончания действия повторяемой операции</param>
    /// <param name="dateValue">Дата начисления</param>
    /// <param name="deferralAccountFID">Расчётный счёт отложенного доход/расхода</param>
    /// <param name="accrualAccountFID">Расчётный счёт начисленного дохода/расхода</param>
    public TzRecurrentTransaction(DateTime dateFrom, DateTime dateUntil, DateTime dateValue,
                                  int deferralAccountFID, int accrualAccountFID)
    {
      // All five header fields are written before CheckDates, because BeginDate and EndDate read
      // them back from the row.
      this[TzRecurrentTransactionFilter.dateFrom].Value = dateFrom;
      this[TzRecurrentTransactionFilter.dateUntil].Value = dateUntil;
      this[TzRecurrentTransactionFilter.dateValue].Value = dateValue;
      this[TzRecurrentTransactionFilter.deferralAccountFID].Value = deferralAccountFID;
      this[TzRecurrentTransactionFilter.accrualAccountFID].Value = accrualAccountFID;

      /// Проверка периода действия операции
      TzCommandError err = CheckDates(BeginDate, EndDate);
      // A start date after the end date is rejected here, so GetAmount can assume totalPeriod is
      // at least 1.
      if(err != TzCommandError.OK) throw new TzCommandErrorException(err);

      m_postings = new List<TzRecurrentPosting>();
    }

    /// <summary>
    /// Создаёт активную запись повторяемой операции на основе указанных данных.
    /// Инициализирует заголовок повторяемой операции, проверяет корректность периода действия
    /// и заполняет табличную часть по выбранной таблице.
    /// </summary>
    /// <param name="drTransaction">Заголовок повторяемой операции</param>
    /// <param name="dtPosting">Табличная часть проводок повторяемой операции</param>
    public TzRecurrentTransaction(TzDataRow drTransaction, TzDataTable dtPosting)
    {
      /// Импорт заголовка операции
      Import(drTransaction);

      /// Проверяем период
      TzCommandError err = CheckDates(BeginDate, EndDate);
      if(err != TzCommandError.OK) throw new TzCommandErrorException(err);

      /// Импорт табличной части
      m_postings = new List<TzRecurrentPosting>();
      foreach(TzDataRow dr in dtPosting.Rows)
      {
        TzRecurrentPosting row = new TzRecurrentPosting(dr);
        // The exact type is compared, so LinkTag is copied only from rows that are exactly
        // TzRecurrentPostingDataRow, not from subclasses.
        if(dr.GetType() == typeof(TzRecurrentPostingDataRow))
          row.LinkTag =
            (
              (TzRecurrentPostingDataRow)dr
            ).LinkTag;
        m_postings.Add(row);
      }
    }

    /// <summary>Дата начала действия операции</summary>
    public DateTime BeginDate { get { return this[TzRecurrentTransactionFilter.dateFrom].DateValue; } }

    /// <summary>Дата окончания действия операции</summary>
    public DateTime EndDate { get { return this[TzRecurrentTransactionFilter.dateUntil].DateValue; } }

    /// <summary>Дата начисления</summary>
    public DateTime ValueDate { get { return this[TzRecurrentTransactionFilter.dateValue].DateValue; } }

    /// <summary>Счёт начисленного дохода/расхода</summary>
    public int AccrualAccountFID { get { return this[TzRecurrentTransactionFilter.accrualAccountFID].IntValue; } }

    /// <summary>Счёт отложенного дохода/расхода</summary>
    public int DeferralAccountFID { get { return this[TzRecurrentTransactionFilter.deferralAccountFID].IntValue; } }

    /// <summary>
    /// Рассчитывает сумму проводки на дату выполнения действия для указанного типа периода
    /// </summary>
    /// <param name="amount">Сумма начисления</param>
    /// <param name="executionDate">Дата выполнения действия, на которую рассчитывается сумма проводки</param>
    /// <param name="periodType">Тип периода в днях или месяцах</param>
    /// <param name="isDebit">Дебет (true) или кредит (false) суммы amount</param>
    /// <returns>Сумма проводки</returns>
    public decimal GetAmount(decimal amount, DateTime executionDate, TzPeriodType periodType, ref bool isDebit)
    {
      /// Отрабатываем случай
      /// когда дата исполнения действия больше даты окончания повторяемой операции
      if(executionDate.Date > EndDate.Date) return 0;

      // Periods count both ends: a range from the 1st to the 10th gives totalPeriod 10, and
      // January to March gives 3.
      int totalPeriod = 1, currentPeriod = 1, deferralPeriod = 0;
      switch(periodType)
      {
        case TzPeriodType.Days:
          /// Периода действия операции, они же общее кол-во периодов,
          /// за которые необходимо отнести начисленную сумму
          totalPeriod += EndDate.Date.Subtract(BeginDate.Date).Days;

          /// Период действия операции, прошедший до даты, на которую рассчитывается сумма проводки,
          /// они же текущий период
          currentPeriod += executionDate.Date.Subtract(BeginDate.Date).Days;

          /// Период отложенного расхода
          /// Если полученное число больше нуля, отложенный расход будет отображён в дебете
          /// иначе в кредите
          deferralPeriod += executionDate.Date.Subtract(ValueDate.Date).Days;
          break;

        // Months ignore the day, so only year and month of each date count.
        case TzPeriodType.Monthes:
          /// Периода действия операции, они же общее кол-во периодов,
          /// за которые необходимо отнести начисленную сумму
          totalPeriod += (EndDate.Year - BeginDate.Year) * 12
                      +   EndDate.Month - BeginDate.Month;

          /// Период действия операции, прошедший до даты, на которую рассчитывается сумма проводки,
          /// они же текущий период
          currentPeriod += (executionDate.Year - BeginDate.Year) * 12
                        +   executionDate.Month - BeginDate.Month;

          /// Период отложенного расхода
          /// Если полученное число больше нуля, отложенный расход будет отображён в дебете
          /// иначе в кредите
          deferralPeriod += (executionDate.Year - ValueDate.Year) * 12
                         +   executionDate.Month - ValueDate.Month;
          break;
      }

      // An execution date before BeginDate would give a negative period; it is clamped so no
      // amount is assigned yet.
      if(currentPeriod < 0) currentPeriod = 0;
      // Share already accrued. Example: amount 1000, totalPeriod 10, currentPeriod 4 gives 400.
      decimal amountForOutput = (decimal)currentPeriod * amount / (decimal)totalPeriod;

      // On or after ValueDate the remaining part is amount minus the accrued share and the side is
      // flipped; before ValueDate the accrued share alone is returned on the original side.
      decimal amountDefferral = deferralPeriod >= 0 ? amount : 0;
      int signDefferral = deferralPeriod >= 0 ? 1 : -1;

      isDebit = deferralPeriod >= 0 ? !isDebit : isDebit;
      // Example: amount 1000, accrued 400, deferralPeriod 0 gives 600 on the opposite side; with
      // deferralPeriod -1 it gives 400 on the original side.
      return decimal.Round(amountDefferral - signDefferral * amountForOutput, 2, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Возвращает табличную части проводок, у которых рассчитаны дебет и кредит на дату выполнения действия
    /// для заданного типа периода.
    /// </summary>
    /// <param name="executionDate">Дата выполнения действия, конкретный период, за который необходимо вернуть проводки</param>
    /// <param name="periodType">Тип периода в днях или месяцах</param>
    /// <returns>
    /// Табличная часть проводок конкретной повторяемой операции,
    /// у которых рассчитаны дебет и кредит для конкретного периода
    /// </returns>
    public TzDataTable GetPostings(DateTime executionDate, TzPeriodType periodType)
    {
      decimal currentAmount = 0;
      /// Получение проводок
      TzDataTable postings = new TzDataTable(TzTable.Posting);

      // Counts rows so the last posting can be told apart; it absorbs the running balance so
      // debits and credits stay balanced after rounding.
      int numberLastRow = 0;
      foreach(TzRecurrentPosting rp in m_postings)
      {
        numberLastRow++;
        TzDataRow row = rp.GetPostingDataRow();
        row.Tag = rp.LinkTag;
        /// Добавляем проводку из повторяемой операции в список проводок операции
        postings.Rows.Add(row);

        /// Извлекаем дебет и кредит
        bool isDebit = rp.IsDebit;
        row[TzPostingFilter.amount].Value = GetAmount(rp.Amount, executionDate, periodType, ref isDebit);
        row[TzPostingFilter.isDebit].Value = isDebit;

        /// Все проводки, кроме Timing скидки для продаж и закупок
        if(row[TzPostingFilter.postingTypeFID].IntValue != (int)TzPostingType.DiscountTiming)
        {
          /// Если извлекаемая проводка не последняя подстраиваем сумму
          /// относительно последней проводки в списке
          if(numberLastRow < m_postings.Count)
          {
            /// Вычисляем текущую сумму
            currentAmount -= isDebit ? row[TzPostingFilter.amount].DecimalValue : -row[TzPostingFilter.amount].DecimalValue;

            /// Корректируем сумму валюты
            isDebit = rp.IsDebit;
            row[TzPostingFilter.fcAmount].Value = GetAmount(rp.FCAmount, executionDate, periodType, ref isDebit);
          }
          /// Если извлекаемая проводка последняя
          /// переносим absCurrentAmount в неё
          else
          {
            /// Вычисляем текущую сумму и корректируем дебет и кредит
            row[TzPostingFilter.amount].Value = Math.Abs(currentAmount);
            isDebit = currentAmount > 0;
            row[TzPostingFilter.isDebit].Value = isDebit;

            /// Корректируем сумму валюты
            bool fcIsDebit = isDebit;
            row[TzPostingFilter.fcAmount].Value = GetAmount(rp.FCAmount, executionDate, periodType, ref fcIsDebit);
          }

          /// Timing отложенный расход/доход (112)
          /// Выбираем расчётный счёт (отложенные расходы/доходы) перенесённый из повторяемой проводки
          if(rp.AccountFID == -1)
            row[TzPostingFilter.accountFID].Value = isDebit ? AccrualAccountFID : DeferralAccountFID;
        }
      }

      /// Реверс грида
      currentAmount = 0;
      bool firstStep = true;
      List<TzDataRow> rows = new List<TzDataRow>();
      for(int i = m_postings.Count - 1; i >= 0; i--)
      {
        var row = postings.Rows[i];
        if(firstStep)
        {
          rows.Add(row);
        }

        if(row[TzPostingFilter.postingTypeFID].IntValue != (int)TzPostingType.DiscountTiming)
        {
          bool isDebit = row[TzPostingFilter.isDebit].BooleanValue;
          if(!firstStep)
            currentAmount -=
            isDebit
              ? row[TzPostingFilter.amount].DecimalValue
              : -row[TzPostingFilter.amount].DecimalValue;
          firstStep = false;
        }
      }
      var currentAmount1 = Math.Abs(currentAmount);
      for(int i = 0; i < rows.Count; i++)
      {
        var row = rows[i];
        if(row[TzPostingFilter.postingTypeFID].IntValue != (int)TzPostingType.DiscountTiming)
        {
          // Non-discount rows collected here get the rebalanced absolute amount and debit when the
          // total is positive.
          row[TzPostingFilter.amount].Value = Math.Abs(currentAmount);
          row[TzPostingFilter.isDebit].Value = currentAmount > 0;
        }
        else
        {
          if(i > 0)
            currentAmount1 -= row[TzPostingFilter.amount].DecimalValue;
        }
      }
      // The first collected row is set to the balance left after the collected discount rows are
      // taken off, so the set still sums to zero.
      if(rows.Count > 1)
        rows[0][TzPostingFilter.amount].Value = Math.Abs(currentAmount1);

      return postings;
    }

    /// <summary>
    /// Проверяет может ли конечная дата быть меньше начальной
    /// </summary>
    /// <param name="beginDate">Начальная дата</param>
    /// <param name="endDate">Конечная дата</param>
    /// <returns>Код ошибки</returns>
    public static TzCommandError CheckDates(DateTime beginDate, DateTime endDate)
    {
      return
      beginDate.Date > endDate.Date
        ? TzCommandError.RECURRENT_TRANSACTION_END_DATE
        : TzCommandError.OK;
    }
  }

  /// <summary>
  /// Представляет активную запись табличной части повторяемой операции в runtime.
  /// Предоставляет методы для получения проводок операций.
  /// </summary>
  internal class TzRecurrentPosting : TzRecurrentPostingDataRow
  {
    /// <summary>
    /// Создаёт активную запись табличной части повторяемой операции 
    /// на основе указанных данных проводки
    /// </summary>
    /// <param name="drPosting">Проводки табличной записи повторяемой операции</param>
    public TzRecurrentPosting(TzDataRow drPosting)
    {
      Import(drPosting);
    }

    /// <summary>
    /// Извлекает признак дебета проводки
    /// </summary>
    public bool IsDebit { get { return this[TzRecurrentPostingFilter.isDebit].BooleanValue; } }

    /// <summary>
    /// Извлекает сумму проводки
    /// </summary>
    public decimal Amount { get { return this[TzRecurrentPostingFilter.amount].DecimalValue; } }

    /// <summary>
    /// Извлекает сумму проводки в валюте
    /// </summary>
    public decimal FCAmount { get { return this[TzRecurrentPostingFilter.fcAmount].DecimalValue; } }

    /// <summary>
    /// Извлекает Ид записи счета
    /// </summary>
    public int AccountFID { get { return this[TzRecurrentPostingFilter.accountFID].IntValue; } }

    /// <summary>
    /// Возвращает проводку из повторяемой операции
    /// в формате проводки посживой операции
    /// </summary>
    /// <returns>
    /// Активная запись проводки посживой операции
    /// </returns>
    public TzDataRow GetPostingDataRow()
    {
      TzDataRow postingDR = new TzDataRow(TzTable.Posting);
      // The posting table name is set so Import maps the exported fields onto posting columns;
      // only the first exported row is used.
      DataTable postingDT = this.ExportToDataTable();
      postingDT.TableName = TzTableProvider.Instance.GetTableName(TzTable.Posting);
      postingDR.Import(postingDT.Rows[0], false);

      // The generated posting keeps this row's Guid so it can be matched back to its source line.
      postingDR.Guid = this.Guid;
      return postingDR;
    }
  }
}
