#!/usr/bin/env python3
"""Stand-in for the synchronisation web service (Tools > Synchronization).

Answers the SOAP calls of DORDANOR.SyroTroNet.SynchroPOJOService (login2, getCourses,
ValidateCourses, SendReceiveCourses, SendReceivePageContent, SendReceiveItems) and the media
transfers, on 127.0.0.1. It keeps in memory, per account, what the program sends (course
details, pages, deleted pages, media, learning progress, free days) and sends it back to every
program that logs in to the same account. An account is made by its first login; later logins
must give the same password.

    python3 stubs/synchro/service.py [port]     (port 0: any free one; the port is printed)
"""
import re
import secrets
import sys
import threading
import urllib.parse
import xml.etree.ElementTree as ET
from datetime import datetime
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape, quoteattr

SOAP = 'http://schemas.xmlsoap.org/soap/envelope/'
NS = 'http://www.syrotro.net/synchro'
HEADER = '<?xml version="1.0" encoding="UTF-8"?>\n'
MEDIA = re.compile(r'[\w\-. ]+\.(?:mp3|wav|ogg|wma|jpg|jpeg|png|gif|bmp|avi|mpg|mp4|wmv|flv|swf)', re.I)

lock = threading.Lock()
accounts = {}   # user -> {'password', 'id', 'courses': {guid: course}}
sessions = {}   # JSESSIONID -> user


def now():
    return datetime.now().strftime('%Y-%m-%dT%H:%M:%S')


def attrs(values):
    return ''.join(' %s=%s' % (k, quoteattr(v)) for k, v in values.items())


def course_of(account, guid):
    return account['courses'].setdefault(guid, {
        'details': None, 'descriptions': [], 'pages': {}, 'deleted': {}, 'items': {},
        'values': {}, 'freeDays': None, 'media': {}, 'title': '', 'private': 'false'})


def parse(xml):
    return ET.fromstring(xml.encode('utf-8'))


def get_courses(account):
    out = [HEADER, '<synchro>\n<courses>\n']
    for guid, c in account['courses'].items():
        out.append('\t<course%s />\n' % attrs({
            'title': c['title'], 'guid': guid, 'private': c['private'],
            'version': c['values'].get('version', '0'), 'avail': 'true', 'paid': c['private'],
            'lastSynchro': c['values'].get('lastSynchro', '')}))
    out.append('</courses>\n<options>\n')
    for name, value in (('ExamsResults', 'false'), ('FreeDays', 'true'),
                        ('CoursesStats', 'false'), ('Media', 'true')):
        out.append('\t<option name="%s" value="%s"/>\n' % (name, value))
    out.append('</options>\n</synchro>')
    return ''.join(out)


def validate_courses(account, xml):
    """A course may be synchronised when this account holds it."""
    out = [HEADER, '<synchro>\n<courses>\n']
    for node in parse(xml).iter('course'):
        guid = node.get('guid')
        out.append('\t<course guid=%s valid="%s" />\n'
                   % (quoteattr(guid), str(guid in account['courses']).lower()))
    out.append('</courses>\n</synchro>')
    return ''.join(out)


def send_receive_courses(account, xml):
    """Keeps the details of the private courses received; answers with those of all of them."""
    course = None
    for node in parse(xml).find('courses'):
        if node.tag == 'course':
            course = course_of(account, node.get('guid'))
            course['details'] = dict(node.attrib)
            course['descriptions'] = []
            course['title'] = node.get('title', '')
            course['private'] = 'true'
        elif node.tag == 'description' and course is not None:
            course['descriptions'].append((node.get('language'), node.text or ''))
    out = [HEADER, '<synchro>\n<courses>\n']
    for c in account['courses'].values():
        if c['details'] is not None:
            out.append('\t<course%s />\n' % attrs(c['details']))
            for language, text in c['descriptions']:
                out.append('\t\t<description language=%s>%s</description>\n'
                           % (quoteattr(language), escape(text)))
    out.append('</courses>\n</synchro>')
    return ''.join(out)


def send_receive_page_content(account, xml):
    """Keeps the newer of each page and the deleted pages; answers with the pages changed since
    the program's last synchronisation, the media it holds and the media it lacks."""
    out = [HEADER, '<synchro>\n<courses>\n']
    for node in parse(xml).iter('course'):
        guid = node.get('guid')
        c = course_of(account, guid)
        since = node.get('lastSynchro', '')
        for content in node.findall('content'):
            num = content.get('num')
            kept = c['pages'].get(num)
            if kept is None or kept[0]['modified'] <= content.get('modified'):
                c['pages'][num] = (dict(content.attrib), content.text or '')
        deleted = node.find('deletedPages')
        for page in (deleted if deleted is not None else []):
            c['deleted'][page.get('num')] = dict(page.attrib)
            kept = c['pages'].get(page.get('num'))
            if kept is not None and kept[0]['modified'] <= page.get('date'):
                del c['pages'][page.get('num')]
        out.append('<course guid=%s lastSynchro="%s">\n' % (quoteattr(guid), now()))
        wanted = set()
        for values, text in c['pages'].values():
            wanted.update(MEDIA.findall(text))
            if values['modified'] >= since:
                out.append('<content%s><![CDATA[%s]]></content>\n'
                           % (attrs(values), text.replace(']]>', ']]]]><![CDATA[>')))
        if c['deleted']:
            out.append('<deletedPages>\n')
            out.extend('\t<page%s/>\n' % attrs(p) for p in c['deleted'].values())
            out.append('</deletedPages>\n')
        if c['media']:
            out.append('<media path="media/%s/%s">\n' % (account['id'], guid))
            out.extend('\t<item name=%s/>\n' % quoteattr(name) for name in c['media'])
            out.append('</media>\n')
        missing = sorted(name for name in wanted if name not in c['media'])
        if missing:
            out.append('<requestedMedia>\n')
            out.extend('\t<item name=%s/>\n' % quoteattr(name) for name in missing)
            out.append('</requestedMedia>\n')
        out.append('</course>\n')
    out.append('</courses>\n</synchro>')
    return ''.join(out)


def newer(item, kept):
    """The more advanced of two records of one item, as the program itself chooses."""
    lapses, kept_lapses = int(item.get('lap', 0)), int(kept.get('lap', 0))
    if lapses != kept_lapses:
        return lapses > kept_lapses
    return (int(item.get('rep', 0)), item.get('lastRep', '')) >= \
        (int(kept.get('rep', 0)), kept.get('lastRep', ''))


def send_receive_items(account, xml):
    """Keeps the most advanced record of each item, the course's day values and free days;
    answers with the items repeated since the program's last synchronisation."""
    out = [HEADER, '<synchro>\n<courses>\n']
    for node in parse(xml).iter('course'):
        guid = node.get('guid')
        c = course_of(account, guid)
        values = dict(node.attrib)
        since = values.pop('lastSynchro', '')[:10]
        del values['guid']
        c['private'] = values.get('private', c['private'])
        if values.get('today', '') >= c['values'].get('today', ''):
            c['values'].update(values)
        free = node.find('freeDays')
        if free is not None and (c['freeDays'] is None or
                                 free.get('lastUpdate') >= c['freeDays'][0]['lastUpdate']):
            c['freeDays'] = (dict(free.attrib), [day.get('num') for day in free])
        for item in node.findall('item'):
            kept = c['items'].get(item.get('num'))
            if kept is None or newer(item.attrib, kept):
                c['items'][item.get('num')] = dict(item.attrib)
        c['values']['lastSynchro'] = now()
        reply = {k: c['values'][k] for k in ('today', 'itemsPerDay', 'todayDone', 'requestedFI',
                                             'lastPageNum') if k in c['values']}
        out.append('<course guid=%s lastSynchro="%s"%s>\n'
                   % (quoteattr(guid), c['values']['lastSynchro'], attrs(reply)))
        if c['freeDays'] is not None:
            out.append('\t<freeDays%s>\n' % attrs(c['freeDays'][0]))
            out.extend('\t\t<day num=%s/>\n' % quoteattr(day) for day in c['freeDays'][1])
            out.append('\t</freeDays>\n')
        for item in sorted(c['items'].values(), key=lambda i: int(i['num'])):
            if item.get('lastRep', '')[:10] >= since:
                out.append('\t<item%s />\n' % attrs(item))
        out.append('</course>\n')
    out.append('</courses>\n</synchro>')
    return ''.join(out)


CALLS = {'getCourses': get_courses, 'ValidateCourses': validate_courses,
         'SendReceiveCourses': send_receive_courses,
         'SendReceivePageContent': send_receive_page_content,
         'SendReceiveItems': send_receive_items}


class Handler(BaseHTTPRequestHandler):
    def log_message(self, *args):
        pass

    def reply(self, status, body, content_type='text/xml; charset=utf-8', cookie=None):
        data = body if isinstance(body, bytes) else body.encode('utf-8')
        self.send_response(status)
        self.send_header('Content-Type', content_type)
        self.send_header('Content-Length', str(len(data)))
        if cookie:
            self.send_header('Set-Cookie', 'JSESSIONID=%s; Path=/' % cookie)
        self.end_headers()
        self.wfile.write(data)

    def account(self):
        match = re.search(r'JSESSIONID=([\w-]+)', self.headers.get('Cookie', ''))
        user = sessions.get(match.group(1)) if match else None
        return accounts.get(user)

    def envelope(self, body):
        return ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s">'
                '<soap:Body>%s</soap:Body></soap:Envelope>' % (SOAP, body))

    def fault(self, message):
        self.reply(500, self.envelope('<soap:Fault><faultcode>soap:Client</faultcode>'
                                      '<faultstring>%s</faultstring></soap:Fault>' % escape(message)))

    def do_GET(self):
        parts = urllib.parse.unquote(urllib.parse.urlsplit(self.path).path).split('/')
        with lock:
            found = None
            if len(parts) == 5 and parts[1] == 'media':
                for account in accounts.values():
                    if account['id'] == parts[2] and parts[3] in account['courses']:
                        found = account['courses'][parts[3]]['media'].get(parts[4])
        if found is None:
            self.reply(404, 'Not found', 'text/plain')
        else:
            self.reply(200, found, 'application/octet-stream')

    def do_POST(self):
        data = self.rfile.read(int(self.headers.get('Content-Length', 0)))
        url = urllib.parse.urlsplit(self.path)
        with lock:
            account = self.account()
            if url.path.endswith('synchroMedia/'):
                query = urllib.parse.parse_qs(url.query)
                if account is None:
                    return self.reply(403, 'Not logged in', 'text/plain')
                course_of(account, query['guid'][0])['media'][query['filename'][0]] = data
                return self.reply(200, 'OK', 'text/plain')
            call = ET.fromstring(data).find('{%s}Body' % SOAP)[0]
            name = call.tag.split('}')[-1]
            args = [arg.text or '' for arg in call]
            if name == 'login2':
                user, password = args[0], args[1]
                known = accounts.setdefault(user, {'password': password, 'courses': {},
                                                   'id': str(len(accounts))})
                session = None
                if known['password'] == password:
                    session = secrets.token_hex(16)
                    sessions[session] = user
                return self.reply(200, self.envelope(
                    '<login2Response xmlns="%s"><login2Result>%s</login2Result></login2Response>'
                    % (NS, str(session is not None).lower())), cookie=session)
            if name not in CALLS:
                return self.fault('Unknown call ' + name)
            if account is None:
                return self.fault('Not logged in')
            result = CALLS[name](account, *args)
            self.reply(200, self.envelope('<%sResponse xmlns="%s"><%sResult>%s</%sResult></%sResponse>'
                                          % (name, NS, name, escape(result), name, name)))


if __name__ == '__main__':
    server = ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1]) if len(sys.argv) > 1 else 8080), Handler)
    print(server.server_address[1], flush=True)
    server.serve_forever()
