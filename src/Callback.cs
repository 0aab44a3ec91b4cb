/*
 * Declares reusable delegate shapes: void callbacks taking zero to four arguments, ones returning
 * int or string, and ones returning IEnumerator for step-by-step iteration.
 */
using System.Collections;

public delegate void Callback();
/// <summary>
/// CallbackDel and CoCallback share a signature but are distinct delegate types, so neither
/// converts to the other without wrapping.
/// </summary>
public delegate IEnumerator CallbackDel();
public delegate int CallbackINT();
public delegate int CallbackINT<T>(T arg1);
public delegate string CallbackSTRING();
public delegate string CallbackSTRING<T>(T arg1);
public delegate void Callback<T>(T arg1);
public delegate void Callback<T,U>(T arg1,U arg2);
public delegate void Callback<T,U,V>(T arg1,U arg2,V arg3);
public delegate void Callback<T,U,V,S>(T arg1,U arg2,V arg3,S arg4);

public delegate IEnumerator CoCallback();
public delegate IEnumerator CoCallback<T>(T arg1);
public delegate IEnumerator CoCallback<T,U>(T arg1,U arg2);
public delegate IEnumerator CoCallback<T,U,V>(T arg1,U arg2,V arg3);
