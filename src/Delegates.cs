/// <summary>
/// Обработчик логического параметра
/// </summary>
/// <param name="value">Значение</param>
public delegate void BoolHandler(bool value);

/// <summary>
/// Обработчик целочисленного параметра
/// </summary>
/// <param name="value">Значение</param>
public delegate void IntHandler(int value);

/// <summary>
/// Callback with no arguments, alongside the bool and int handlers.
/// </summary>
public delegate void VoidHandler();
