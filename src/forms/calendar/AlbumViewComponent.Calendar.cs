/*
 * Event arguments carrying a start offset, an end offset and a list of selected day numbers, all
 * set once through the constructor and exposed as public fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DORDANOR.visualize.components.framework;

namespace DORDANOR.forms.calendar {
  public class CalendarMarkEventArgs : EventArgs {
    public List<int> selectedDays;
    public int startOffset;
    public int endOffset;
    public CalendarMarkEventArgs(int start, int end, List<int> selDays) {
      startOffset = start;
      endOffset = end;
      selectedDays = selDays;
    }
  }
}
