// Page script of the learning plan (js/reordered_table.js): a course row dragged by its handle to
// another place of the table is moved there, and the program is told its new position.
var rtDragged = null;
function rtLoad() { }
function rtMouseDown(row, event) { rtDragged = row; return false; }
function rtGlobalMouseMove(event) {
  if (rtDragged == null) return;
  var table = document.getElementById('dragTable'), rows = table.rows, y = event.clientY + document.body.scrollTop;
  for (var i = 1; i < rows.length; i++) {
    var r = rows[i], top = 0, e = r;
    while (e != null) { top += e.offsetTop; e = e.offsetParent; }
    if (r != rtDragged && y >= top && y < top + r.offsetHeight) {
      if (rtDragged.rowIndex > i) r.parentNode.insertBefore(rtDragged, r);
      else r.parentNode.insertBefore(rtDragged, r.nextSibling);
      return;
    }
  }
}
function rtMouseUp() {
  if (rtDragged == null) return;
  var m = /StartLearn\('([^']*)'/.exec(rtDragged.innerHTML);
  if (m != null) window.external.CourseReorder(m[1], rtDragged.rowIndex - 1);
  rtDragged = null;
}
