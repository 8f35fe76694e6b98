namespace IxtaVik
{
  /// <summary>
  /// Параметры для метода TzApp.ExecuteQuery()
  /// </summary>
  /// <remarks>
  /// <para class="header">Пример.</para>
  /// <code>
  /// var _params = new TzExecuteOptions(); // получить параметры по умолчанию
  /// _params.isAsync = true; // запрос выполнить синхронно с формой
  /// _params.withDelay = true; // не отображать прогресс бар при длительном выполнении запроса
  /// _params.withInvoke = true; // обрабатывать каждый запрос с задержкой, чтобы обработчики запросов выполнялись можно было по очереди
  /// _params.unregister = true; // по завершении выполнения запроса отключить его обработчик событий (если обработчик был назначен ручками)
  /// TzApp.ExecuteQuery(cmdLogout, ownerForm, handlerLogout, _params);
  /// </code>
  /// </remarks>
  public class TzQueryExecuteOptions
  {
    /// <summary>
    /// Значения полей по умолчанию
    /// </summary>
    public static TzQueryExecuteOptions Default { get { return new TzQueryExecuteOptions() { isAsync = useAsync, withDelay = useDelay, withInvoke = useInvoke }; } }

    /// <summary>
    /// These statics seed Default, which builds a fresh instance on each read, so changing them
    /// affects only options created later.
    /// </summary>
    public static bool useAsync = true;
    public static bool useDelay = true;
    public static bool useInvoke = true;

    /// <summary>
    /// Отключить обработчик результата запроса после обработки ответа запроса
    /// </summary>
    /// <remarks>
    /// Поле используется когда обработчик результата запроса добавлялся не из Конструктора,
    /// а напрямую из кода, например в блоке инициализации. В таких случаях обработчик может отключить
    /// сам себя по завершении обработки запроса, добавив поле равное true
    /// Если обработчик добавлен из Конструктора поле всегда равно false
    /// </remarks>
    public bool unregister = false;

    /// <summary>
    /// Обрабатывать запрос с задержкой
    /// </summary>
    /// <remarks>При обработке запроса без задержки не отображаются предупреждения о плохом выполнении запроса с сервером</remarks>
    public bool withDelay = true;

    /// <summary>Обрабатывать запрос с помощью делегата</summary>
    public bool withInvoke = true;
    /// <summary>Обрабатывать запрос в параллельном потоке</summary>
    public bool isAsync = true;
  }
}
