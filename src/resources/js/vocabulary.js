// Vocabulary pages: every link hands its command to the program through
// window.external.SinsClick(code, arg1, arg2, phrase). The codes are those of
// DORDANOR.controllers.views.COMMAND.
var SINS_FOUND_SHOW_HIT = 10;

function sinsClickAndSearch(cmd, arg1, arg2, phrase) {
	window.external.SinsClick(cmd, parseInt(arg1, 10) || 0, parseInt(arg2, 10) || 0, phrase || "");
	return false;
}

function sinsClick(cmd, arg1, arg2) {
	return sinsClickAndSearch(cmd, arg1, arg2, "");
}

// The search box: the phrase is looked up whatever the command passed.
function sinsSearch(cmd) {
	var box = document.getElementById("sinsPhrase");
	if (box && box.value != "")
		sinsClickAndSearch(SINS_FOUND_SHOW_HIT, 0, 0, box.value);
	return false;
}

// Page number box of the navigation bar: Enter goes to that page.
function sinsPageKey(input, e, cmd, perPage, pages) {
	e = e || window.event;
	if (e.keyCode != 13)
		return true;
	var page = parseInt(input.value, 10);
	if (isNaN(page) || page < 1)
		page = 1;
	if (page > pages)
		page = pages;
	sinsClick(cmd, (page - 1) * perPage, 0);
	return false;
}

function phraseBoxes() {
	var list = [];
	var inputs = document.getElementsByTagName("input");
	for (var i = 0; i < inputs.length; i++)
		if (inputs[i].type == "checkbox" && inputs[i].id.indexOf("pcb_") == 0)
			list.push(inputs[i]);
	return list;
}

// Checks every phrase of the table, or clears them all when all are checked.
function checkAll() {
	var boxes = phraseBoxes();
	var all = true;
	for (var i = 0; i < boxes.length; i++)
		all = all && boxes[i].checked;
	for (var i = 0; i < boxes.length; i++)
		boxes[i].checked = !all;
	return false;
}

// The checked phrases as "courseId_pageNum,courseId_pageNum".
function getChecked() {
	var boxes = phraseBoxes();
	var list = [];
	for (var i = 0; i < boxes.length; i++)
		if (boxes[i].checked)
			list.push(boxes[i].id.substring(4));
	return list.join(",");
}

// Shows or hides the rest of a list and turns the arrow icon.
function expandCollapse(id, upIcon, downIcon) {
	var el = document.getElementById(id);
	var icon = document.getElementById("upDownIcon");
	if (!el)
		return false;
	var hidden = (el.style.display == "" || el.style.display == "none");
	el.style.display = hidden ? "inline" : "none";
	if (icon)
		icon.src = hidden ? upIcon : downIcon;
	return false;
}
