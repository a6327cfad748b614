// Page script of the vocabulary views (js/vocabulary.js): commands go to the program.
function sinsClick(code, arg1, arg2) {
  if (arg2 == null) arg2 = 0;
  var phrase = document.getElementById('sinsPhrase');
  window.external.SinsClick(code, arg1, arg2, phrase != null ? phrase.value : '');
  return false;
}
function sinsClickAndSearch(code, arg1, arg2, phrase) {
  window.external.SinsClick(code, arg1, arg2, phrase);
  return false;
}
// ids of the ticked phrases, "course_id,course_id"
function getChecked() {
  var inputs = document.getElementsByTagName('input'), res = [];
  for (var i = 0; i < inputs.length; i++)
    if (inputs[i].type == 'checkbox' && inputs[i].checked && inputs[i].id.indexOf('pcb_') == 0) res.push(inputs[i].id.substring(4));
  return res.join(',');
}
function expandCollapse(id, upIcon, downIcon) {
  var list = document.getElementById(id), icon = document.getElementById('upDownIcon');
  var show = list.style.display != 'inline';
  list.style.display = show ? 'inline' : 'none';
  icon.src = show ? upIcon : downIcon;
}
