/*
 * Shows a wait cursor on an element for the span of a using block, writes the message to the trace
 * at the start, and puts the earlier cursor back on Dispose.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;

namespace ReflectionStudio.Core.Widgets
{
    public class LongOperation : IDisposable
    {
        private FrameworkElement m_Element;
        private Cursor m_Cursor;

        public LongOperation(FrameworkElement element, string strMessage)
        {
            m_Element = element;
            m_Cursor = element.Cursor;
            element.Cursor = Cursors.Wait;
            Trace.WriteLine(strMessage);
        }

        public void Dispose()
        {
            m_Element.Cursor = m_Cursor;
        }
    }
}
