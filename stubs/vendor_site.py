#!/usr/bin/env python3
"""Stand-in for the vendor's web site (account, sign-in and billing service of the backup space).

A plain replacement, not a rebuild: it answers the pages that the window program and Backup.exe
post to, from the accounts in accounts.txt beside this file, and keeps their state (key pairs
stored, web job log) while it runs. Every account is unpaid; only a test, by its own POST to
/stub/markpaid (user=...), may mark one paid. The programs reach it through http_proxy:

    python3 stubs/vendor_site.py [--port 8642] [--latest 1.1 0]
    http_proxy=http://127.0.0.1:8642 MONO_IOMAP=all mono bin/Cylerio.exe

--latest gives the newest version and patch that versionUpdates.php knows.
"""
import argparse
import os
import urllib.parse
from email.parser import BytesParser
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

ACCOUNTS = {}   # user -> (password, linux login)
PAID = set()
KEYS = {}       # user -> set of key halves stored ('p', 'pb')
WEBJOBS = []    # [user, jobname, size, path, key_date, ctype]
LATEST = (1.1, 0.0)


def load_accounts():
    with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), 'accounts.txt')) as f:
        for line in f:
            parts = line.split()
            if len(parts) == 3 and not line.startswith('#'):
                ACCOUNTS[parts[0]] = (parts[1], parts[2])


def known(user, password):
    return user in ACCOUNTS and ACCOUNTS[user][0] == password


def answer(page, form, query):
    user, password = form.get('user', query.get('user', '')), form.get('p', query.get('p', ''))
    if page == 'testConnection.php':
        return 'test'
    if page == 'versionUpdates.php':
        ver, patch = float(form.get('ver', '0')), float(form.get('patch', '0'))
        return 'O' if (LATEST[0], LATEST[1]) > (ver, patch) else 'N'
    if page == 'stub/markpaid':
        PAID.add(user)
        return 'O'
    if page not in ('isuserpaid.php', 'queryuser.php', 'upload.php', 'weblog.php'):
        return None
    if not known(user, password):
        return 'NU' if page == 'weblog.php' else 'N'
    if user not in PAID:
        return 'NP'
    if page == 'isuserpaid.php':
        return 'O'
    if page == 'queryuser.php':
        return 'OK' + ACCOUNTS[user][1] if KEYS.get(user) == {'p', 'pb'} else 'V'
    if page == 'upload.php':
        if 'file' not in form or query.get('pr') not in ('p', 'pb'):
            return 'N'
        KEYS.setdefault(user, set()).add(query['pr'])
        return 'O'
    if page == 'weblog.php':
        if KEYS.get(user) != {'p', 'pb'}:
            return 'NC'
        if form.get('stat') == 'S':
            WEBJOBS.append([user, form.get('jobname', ''), 0, '', '', ''])
            return 'OK' + str(len(WEBJOBS))
        job = WEBJOBS[int(form.get('wid', '0')) - 1]
        job[2:] = [form.get('size', '').strip(), form.get('path', ''), form.get('key_date', ''), form.get('ctype', '')]
        return 'O'


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        url = urllib.parse.urlsplit(self.path)
        query = dict(urllib.parse.parse_qsl(url.query))
        body = self.rfile.read(int(self.headers.get('Content-Length', '0')))
        ctype = self.headers.get('Content-Type', '')
        if ctype.startswith('multipart/form-data'):
            message = BytesParser().parsebytes(b'Content-Type: ' + ctype.encode() + b'\r\n\r\n' + body)
            form = {part.get_param('name', header='content-disposition'): part.get_payload(decode=True)
                    for part in message.get_payload()}
        else:
            form = dict(urllib.parse.parse_qsl(body.decode('ascii', 'replace'), keep_blank_values=True))
        text = answer(url.path.lstrip('/'), form, query)
        body = (text if text is not None else 'Not Found').encode('ascii')
        self.send_response(200 if text is not None else 404)
        self.send_header('Content-Type', 'text/plain')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    do_GET = do_POST

    def log_message(self, *args):
        pass


if __name__ == '__main__':
    parser = argparse.ArgumentParser()
    parser.add_argument('--port', type=int, default=8642)
    parser.add_argument('--latest', nargs=2, type=float, default=list(LATEST))
    args = parser.parse_args()
    LATEST = tuple(args.latest)
    load_accounts()
    ThreadingHTTPServer(('127.0.0.1', args.port), Handler).serve_forever()
