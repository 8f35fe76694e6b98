using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;

namespace IxtaVik
{
    //Класс для создания списка обработчиков данных запросов. для совместной и локальной работы
    public class TzQueryItems
    {
        Dictionary<Guid, TzQueryItem> items = new Dictionary<Guid, TzQueryItem>();

        /// <summary>
        /// Есть ли в очереди запросы 
        /// </summary>
        public bool IsProcessing 
        {
            get 
            {
                lock (items)
                    return items.Count > 0;
            }
        }

        /// <summary>
        /// One shared event gates sending for every item registered here. It starts signaled so the
        /// first request can go at once, and each successful wait consumes the signal until UnBlock
        /// sets it again.
        /// </summary>
        AutoResetEvent waitEvent = new AutoResetEvent(true);

        public TzQueryItem this[Guid id]
        {
            get
            {
                lock (items)
                    if (items.ContainsKey(id))
                        return items[id];
                    else
                        return null;
            }
        }

        /// <summary>
        /// Регистрирует серверный запрос в очереди по GUID
        /// </summary>
        /// <param name="query">Запрос с уникальным 'CmdGUID'</param>
        /// <returns>Элемент Обработчика запроса</returns>
        public TzQueryItem Register(TzQuery query)
        {
            lock (items)
            {
                TzQueryItem item = new TzQueryItem(waitEvent, query);
                // Dictionary.Add throws if a query with the same CmdGUID is already registered.
                items.Add(query.CmdGUID, item);
                return item;
            }
        }

        /// <summary>
        /// Ответить на запрос по его результату
        /// </summary>
        /// <param name="query">Запрос содержит GUID, результат и тд</param>
        public void OnResult(TzQuery query) 
        {
            // Removing first means a result is applied only once. A second result with the same
            // id, or one whose id is not registered, is ignored.
            TzQueryItem qItem = Remove(query.CmdGUID);
            if (qItem != null)
            {
                //Скопировать данные в обработанный запрос
                qItem.ReadQuery.Copy(query, false, false);
                qItem.OnResult(); //Передать обработанный запрос
            }
        }

        public TzQueryItem Remove(Guid cmdGuid) 
        {
            lock (items)
                if (items.ContainsKey(cmdGuid))
                {
                    TzQueryItem qItem = items[cmdGuid];
                    items.Remove(cmdGuid);
                    return qItem;
                }
            return null;
        }

        public List<TzQueryItem> RemoveAll()
        {
            List<TzQueryItem> result = new List<TzQueryItem>();
            // The list is filled under the lock and is a separate copy, so callers can work with
            // the removed items after the lock is released.
            lock (items)
            {
                foreach (var item in items.Values)
                    result.Add(item);
                items.Clear();
            }
            return result;
        }
    }

    /// <summary>
    /// Класс ожидания завершения операций над запросом.
    /// Используется в безопасных потоках сервера, для запросов к PervasivePro.
    /// </summary>
    public class TzQueryItem : IDisposable
    {
        /// <summary>
        /// Контроллер для блокировки потоков перед отправкой и ожиланием завершения запроса
        /// </summary>
        readonly EventWaitHandle m_syncWait;
        readonly ManualResetEvent m_syncStart;   //Старт операции ответа
        /// <summary>
        /// Manual reset, so once set it stays set and any later WaitResult returns at once.
        /// </summary>
        readonly ManualResetEvent m_syncResult;  //Готовность ответа
        readonly CancellationTokenSource _cts = new CancellationTokenSource();

        /// <summary>
        /// Получить токен отмены операции 
        /// </summary>
        public CancellationToken Token {
            get { return _cts.Token; }
        }
        
        /// <summary>
        /// Получить токен отмены операции 
        /// </summary>
        public CancellationTokenSource cts {
            get { return _cts; }
        }
        /// <summary>
        /// Вернуть статус 'операцию необходимо отменить'
        /// </summary>
        public bool IsCancellationRequested {
            get { return _cts.Token.IsCancellationRequested; }
        }
        
        int m_waitDelay = 1; //МСек ожидания запроса по умолчанию

        /// <summary>
        /// Признак блокирования запроса
        /// </summary>
        public bool IsBlocked 
        {
            get
            {
                //Неблокированный не ожидает освобождения контроллера
                //то есть можно отправлять запрос 
                bool result = m_syncWait.WaitOne(0, false);
                // A zero-timeout wait that succeeds on the AutoResetEvent takes the signal. A
                // false result therefore means this item now holds the send slot and must release
                // it later through UnBlock.
                return !result;
            }
        }

        TzQuery m_sendQuery;
        public TzQuery SendQuery { get { return m_sendQuery; } }

        TzQuery m_readQuery;
        public TzQuery ReadQuery { get { return m_readQuery; } }

        public readonly Guid ID;
        
        //Обработчик результата запроса
        public Action<TzQuery> callback;
        //Контекст для вызова обработчика
        public ISynchronizeInvoke context;

        public TzQueryItem(EventWaitHandle syncWait, TzQuery sendQuery, TzQuery readQuery = null)
        {
            m_syncWait = syncWait;
            //Создаём обработчики сигналов
            m_syncStart = new ManualResetEvent(false);
            m_syncResult = new ManualResetEvent(false);

            ID = sendQuery.CmdGUID; 
            m_sendQuery = sendQuery;
            // When no separate read query is passed, a clone of the send query is used, so result
            // data never overwrites the sent query.
            m_readQuery = readQuery == null ? (TzQuery)sendQuery.Clone() : readQuery;
        }

        /// <summary>
        ///  Запустить работу запроса
        /// </summary>
        public void Start()
        {
            m_syncStart.Set();
        }

        /// <summary>
        /// Подождать освобождения отправки запроса этим объектом
        /// </summary>
        public bool Wait()
        {
            // Returns true only if the slot was acquired within m_waitDelay milliseconds.
            return m_syncWait.WaitOne(m_waitDelay, false);
        }

        /// <summary>
        /// Подождать старта запроса
        /// </summary>
        public bool WaitStart()
        {
            return m_syncStart.WaitOne();
        }

        /// <summary>
        /// Подождать результата выполнения запроса
        /// </summary>
        public bool WaitResult()
        {
            return m_syncResult.WaitOne();
        }

        /// <summary>
        /// Подождать результата выполнения запроса
        /// </summary>
        /// <param name="timeout">Таймаут ожидания в мсек.</param>
        public bool WaitResult(int timeout)
        {
            return m_syncResult.WaitOne(timeout, false);
        }

        /// <summary>
        /// Подождать результата выполнения запроса. 
        /// </summary>
        /// <param name="withEvents">Идентификатор возможности определить закритические события по таймеру, например CtrlC</param>
        public TzQuery WaitResult(bool withEvents, NullEventHandler handler)
        {
            // Polls in 1 ms steps. When the process is interactive it pumps Windows Forms messages
            // in between so the UI stays responsive while waiting.
            do
            {
                if (handler != null)
                    handler();
                if (Environment.UserInteractive)
                    System.Windows.Forms.Application.DoEvents();
            }
            while (!WaitResult(m_waitDelay));
            if (withEvents && m_readQuery != null && m_readQuery.Result != ubResult.OK)
                m_readQuery.ShowMessage();
            // The send slot is released only after the result has arrived.
            UnBlock(); //Освбождаем что бы следующий запрос отправлялся
            return ReadQuery; //Возвращаем результат работы
        }

        /// <summary>
        /// Вызывается из основного потока Сервера Севрис. Должен быть потокобезопасным.  
        /// Данные приходят в 'ReadQuery'
        /// </summary>
        public void OnResult(TzQuery readQuery = null)
        {
            try
            {
                //Скопировать результирующие данные
                if (readQuery != null)
                    m_readQuery.Copy(readQuery, true, true); //Подтверждение обработки данных

                //Обработать запрос в месте вызова
                if (callback != null && m_readQuery != null)
                {
                    //Для контроллов
                    if (context != null && context.InvokeRequired)
                        context.Invoke(new QueryEventHandler(callback), new object[] { m_readQuery });
                    else
                        //Для серверов
                        callback(m_readQuery);
                    if(m_sendQuery != null)
                        m_sendQuery.AutoDisposingDS = true;
                }
            }
            finally
            {
                // Set in finally so WaitResult callers are released even when the callback or the
                // copy throws.
                m_syncResult.Set(); //Результат готов
            }
        }

        public void Wait(NullEventHandler handler)
        {
            if (handler != null)
                handler();
            // Each check of IsBlocked and each timed Wait tries to take the slot, so leaving the
            // loop means the slot is held. The handler runs before each check.
            while (IsBlocked)
            {
                //Будет освобождён как только появится свободный поток
                if (Wait())
                    break;
                if (handler != null)
                    handler();
            }
        }

        public void Dispose() 
        {
            if (m_syncWait != null)
            {
                m_syncWait.Set();
            }
            if (m_sendQuery != null)
                m_sendQuery = null;

            if (m_readQuery != null)
                m_readQuery = null;
        }

        public void Cancel()
        {
            if (m_readQuery != null)
                m_readQuery.Cancel();
            // Without result data this still signals completion and runs the callback, so waiters
            // do not block after a cancel.
            OnResult();
        }

        public void UnBlock() 
        {
            m_syncWait.Set();
        }
    }
}
