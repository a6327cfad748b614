// Page script of the course pages (js/learn.js): the handlers that the components' markup calls.
// Each exercise keeps its state in a hidden input that the program reads back (Visualizer.retriveAnswers).
function el(id) { return document.getElementById(id); }
function setInteraction(id, correct) { }
function compOf(id) { return id.substring(0, id.lastIndexOf('_')); }
function optOf(id) { return parseInt(id.substring(id.lastIndexOf('_') + 1), 10); }
// checkbox: bit n of cb{N} is option n
function cbClick(id) {
  var res = el(compOf(id)), bit = 1 << optOf(id), v = parseInt(res.value, 10) ^ bit;
  res.value = v; el(id).style.backgroundPosition = (v & bit) ? '-38px' : '0px';
}
function cbMouseOver(id) { }
function cbMouseOut(id) { }
// radio: rd{N} holds the chosen option
function rdSelect(prefix, id) {
  var comp = compOf(id), res = el(comp.replace(prefix, 'rd')), old = res.value, o;
  if (old >= 0 && (o = el(comp + '_' + old)) != null) {
    if (prefix == 'rd') o.style.backgroundPosition = '0px'; else o.className = 'rdQuestion';
  }
  res.value = optOf(id);
  if (prefix == 'rd') el(id).style.backgroundPosition = '-36px'; else el(id).className = 'rdContentClick';
}
function rdClick(id) { rdSelect('rd', id); }
function rdContentClick(id) { rdSelect('rdc', id); }
function rdMouseOver(id) { }
function rdMouseOut(id) { }
function rdContentMouseOver(id) { }
function rdContentMouseOut(id) { }
// true-false: tf{N} is 1 or 0
function tfOnClick(id) {
  var comp = compOf(id), v = optOf(id);
  el(comp).value = v;
  el(comp + '_1').style.backgroundPosition = v == 1 ? '-38px' : '0px';
  el(comp + '_0').style.backgroundPosition = v == 0 ? '-38px' : '0px';
}
function tfOnMouseOver(id) { }
function tfOnMouseOut(id) { }
// select-phrases: bit n of ph{N} is phrase n
function phClick(id, style) {
  var res = el(compOf(id)), bit = 1 << optOf(id), v = parseInt(res.value, 10) ^ bit;
  res.value = v; el(id).style.textDecoration = (v & bit) ? style : 'none';
}
// droplist: the list dd{N}_answers opens under the box, a click on an entry sets dd{N}_res
var ddOpen = null;
function ddMouseClick(box, list, width) {
  var b = el(box), l = el(list);
  if (ddOpen != null && ddOpen != l) ddOpen.style.display = 'none';
  if (l.style.display == 'block') { l.style.display = 'none'; ddOpen = null; return; }
  var x = 0, y = b.offsetHeight, e = b;
  while (e != null) { x += e.offsetLeft; y += e.offsetTop; e = e.offsetParent; }
  l.style.left = x + 'px'; l.style.top = y + 'px'; l.style.display = 'block'; ddOpen = l;
}
function ddSelect(cell, box) {
  el(box + '_res').value = optOf(cell.id);
  el(box).innerText = cell.innerText;
  el(box + '_answers').style.display = 'none'; ddOpen = null;
}
function ddHighLight(cell) { cell.className = 'ddHighLight'; }
function ddDownLight(cell) { cell.className = ''; }
function ddHighLightExample(cell, n) { }
function ddDownLightExample(cell, n) { }
function ddMouseOverOut(id, file) { }
// spellpad: the text input itself is read; the character pad types into it
var spTarget = null;
function spStore(input) { spTarget = input; }
function spCharClick(lang, map, id, event) {
  spTarget = el(id); var pad = el('spPad');
  if (pad == null) {
    pad = document.createElement('img'); pad.id = 'spPad'; pad.className = 'spPad';
    document.body.appendChild(pad);
  }
  pad.src = map; pad.useMap = '#' + lang;
  pad.style.left = event.clientX + 'px'; pad.style.top = event.clientY + 'px'; pad.style.display = 'block';
}
function keyLC(ch) { if (spTarget != null) { spTarget.value += ch; spTarget.focus(); } return false; }
function keyUC(ch) { return keyLC(ch.toUpperCase()); }
function spMouseOut() { var pad = el('spPad'); if (pad != null) pad.style.display = 'none'; }
// tool tips of spellpads, translations and crossword clues
function tipShow(text, event) {
  var tip = el('tip');
  if (tip == null) { tip = document.createElement('div'); tip.id = 'tip'; tip.className = 'tip'; document.body.appendChild(tip); }
  tip.innerHTML = text.replace(/\{/g, '<').replace(/\}/g, '>'); tip.style.display = 'block'; tipMove(event);
}
function tipMove(event) { var tip = el('tip'); if (tip != null) { tip.style.left = (event.clientX + 12) + 'px'; tip.style.top = (event.clientY + 12) + 'px'; } }
function tipHide() { var tip = el('tip'); if (tip != null) tip.style.display = 'none'; }
function spMouseOver(text, event) { tipShow(text, event); }
function spMouseMove(event) { tipMove(event); }
function trMouseOver(text, n, event) { tipShow(text, event); }
function trMouseMove(event) { tipMove(event); }
function trMouseOut() { tipHide(); }
// sound: a click plays the sound in the player; with Ctrl held it goes the hidden way, which hands a short sound to the pronunciation analysis
function sfxClick(id, file, offset, event) { window.external.PlaySound(file, event != null && event.ctrlKey); return false; }
function sfxMouseDown1(id, w) { }
function sfxMouseDown2(id, w, offset, event) { }
function sfxMouseOver(id, w) { }
function sfxMouseOut(id) { }
// ordering list: rl{N} holds the order of the items, "i,j,k"; a click on an item moves it one place up
function rlLoad(id, value) { el(id).value = value; }
function rlLoadVert(id, value) { rlLoad(id, value); }
function rlLoadHoriz(id, value) { rlLoad(id, value); }
function rlMouseDown(item, event) {
  var res = el(item.id.substring(0, item.id.indexOf('_'))), order = res.value.split(','), n = item.id.substring(item.id.indexOf('_') + 1);
  for (var i = 1; i < order.length; i++) if (order[i] == n) {
    order[i] = order[i - 1]; order[i - 1] = n;
    var prev = item.previousSibling; if (prev != null) item.parentNode.insertBefore(item, prev);
  }
  res.value = order.join(','); return false;
}
function rlMouseUp(drop) { }
function rlMouseOver(item) { }
function rlMouseOut(item) { }
// drag-drop: an option clicked, then a slot clicked, puts the option there (dp{c}_{m}_id = "c_opt")
var dpDragged = null;
function dpInitDragDrop() { }
function dpInitDrop(c, m, option) { }
function dbInitLeaveDrop(c, m) { }
function dpStartDrag(option, event) { dpDragged = option; return false; }
function dpActivateDrag(slot) { }
function dpDeActivateDrag(slot) { }
function dpReleaseDrop(slot) {
  if (dpDragged == null) return;
  el(slot.id + '_id').value = dpDragged.id.substring(2); slot.innerHTML = dpDragged.innerHTML; dpDragged = null;
}
// multi drag-drop: md{i}_answer lists the items dropped into area i, "a,b"
var mdDragged = null;
function mdInitDragDrop(s) { }
function mdInitDrop(i) { }
function mdStartDrag(item, event) { mdDragged = item; return false; }
function mdReleaseDrop(area, i) {
  if (mdDragged == null) return;
  var res = el('md' + i + '_answer'), v = el(mdDragged.id + '_id').value;
  res.value = res.value == '' ? v : res.value + ',' + v;
  area.appendChild(mdDragged); mdDragged = null;
}
// crossword: a cell clicked takes the letters typed
var cwCell = null;
function cwSelectBox(i, j, n) { cwCell = el('cwY' + i + 'X' + j); }
function cwKeyPressed(event) { if (cwCell != null) cwCell.innerText = String.fromCharCode(event.keyCode).toUpperCase(); }
function cwKeyDown(event) { return true; }
function cwDefinitionDivKeyDown(event) { }
function cwMouseDown(text, event) { }
function cwMouseOver(text, event) { tipShow(text, event); }
function cwMouseMove(event) { tipMove(event); }
function cwMouseOut() { tipHide(); }
