/*
 * Reads and writes the system clipboard through Unity's non-public static
 * GUIUtility.systemCopyBuffer property. The property is found by reflection on first use and
 * cached for every later get or set. While it cannot be found, each access throws.
 */
using System;
using System.Reflection;
using UnityEngine;

public class ClipboardHelper
{
    private static PropertyInfo m_systemCopyBufferProperty = null;
    private static PropertyInfo GetSystemCopyBufferProperty()
    {
        if (m_systemCopyBufferProperty == null)
        {
            Type type = typeof(GUIUtility);

            m_systemCopyBufferProperty = type.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
            if (m_systemCopyBufferProperty == null)
                throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
        }

        return m_systemCopyBufferProperty;
    }

    public static string clipBoard
    {
        get
        {
            PropertyInfo property = GetSystemCopyBufferProperty();

            return (string)property.GetValue(null, null);
        }
        set
        {
            PropertyInfo property = GetSystemCopyBufferProperty();

            property.SetValue(null, value, null);
        }
    }     
}
