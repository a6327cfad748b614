// Page script of the page editor (js/edit.js): areas and components call the program.
function edClick(areaId) { window.external.AreaEdit(areaId); return false; }
function edDblClick(elementId) { window.external.ComponentEdit(elementId); return false; }
function edEscape(event) { window.external.QuitEditing(event.clientX, event.clientY); }
function mvMouseDown(areaId) { return false; }
function siMouseDown(areaId) { return false; }
function mvMouseMove() { }
function siMouseMove() { }
function mvMouseUp() { }
function siMouseUp() { }
