/*
 * Adds an IsNullOrEmpty check that works even on a null delegate, because it is an extension
 * method.
 */
using System;

/// <summary>
/// MulticastDelegateの拡張メソッドを作成
/// </summary>
public static class MulticastDelegateExtensions
{
    public static bool IsNullOrEmpty(this MulticastDelegate self) => self == null || self.GetInvocationList() == null || self.GetInvocationList().Length == 0;

}
