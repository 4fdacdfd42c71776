using UnityEngine;

/// <summary>
/// インスペクター上で読み取り専用にするための属性
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
