#!/usr/bin/env python3
# Stand-in for the report server that CNISClient reads reports from: it serves the PDF,
# Grid++ layout and XML data files in files/ over GET /files/<name>, and answers
# POST /rpt/executeQuery (the Grid++ designer's data requests) by running each item's
# querySQL on an in-memory SQLite database built at start from seed.sql, returning the
# rows as XML inside the client's Result envelope {code, message, data}.
# Standard library only. Usage: python3 report_server.py [--port 8090]
# Binds 127.0.0.1 only; GET /shutdown stops it (or kill it). Requests are logged to stderr.

import argparse
import json
import os
import re
import sqlite3
import sys
import threading
import base64
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, unquote
from xml.sax.saxutils import escape

HERE = os.path.dirname(os.path.abspath(__file__))
FILES_DIR = os.path.join(HERE, "files")
SEED_SQL = os.path.join(HERE, "seed.sql")

CONTENT_TYPES = {
    ".pdf": "application/pdf",
    ".xml": "text/xml; charset=utf-8",
    ".grf": "text/plain; charset=utf-8",
    ".txt": "text/plain; charset=utf-8",
}

# Characters XML 1.0 does not allow at all; they are dropped from values.
_XML_BAD_CHARS = re.compile("[\x00-\x08\x0b\x0c\x0e-\x1f\ufffe\uffff]")
_XML_NAME_BAD = re.compile(r"[^A-Za-z0-9_.\-\u00b7\u00c0-\uffef]")


def xml_name(name):
    """A column or recordset name made into a valid element name ("count(*)" -> "count___")."""
    name = _XML_NAME_BAD.sub("_", str(name or "")) or "_"
    if not re.match(r"[A-Za-z_\u00c0-\uffef]", name[0]):
        name = "_" + name
    return name


def xml_text(value):
    if value is None:
        return ""  # NULL -> empty element
    if isinstance(value, bytes):
        value = base64.b64encode(value).decode("ascii")
    return escape(_XML_BAD_CHARS.sub("", str(value)))


class Database:
    def __init__(self, seed_path):
        self.conn = sqlite3.connect(":memory:", check_same_thread=False)
        with open(seed_path, encoding="utf-8") as f:
            self.conn.executescript(f.read())
        self.conn.commit()
        self.lock = threading.Lock()

    def run(self, items):
        """Runs all items in order; returns the XML text or raises sqlite3.Error."""
        parts = ["<xml>"]
        with self.lock:
            try:
                for item in items:
                    element = xml_name(item.get("recordsetName") or "Detail")
                    cur = self.conn.execute(item["querySQL"])
                    columns = [xml_name(d[0]) for d in (cur.description or [])]
                    for row in cur.fetchall():
                        parts.append("<%s>" % element)
                        for col, val in zip(columns, row):
                            parts.append("<%s>%s</%s>" % (col, xml_text(val), col))
                        parts.append("</%s>" % element)
                self.conn.commit()
            except BaseException:
                self.conn.rollback()
                raise
        parts.append("</xml>")
        return "".join(parts)


class Handler(BaseHTTPRequestHandler):
    # HTTP/1.1 so that .NET's "Expect: 100-continue" gets its 100 answer at once.
    protocol_version = "HTTP/1.1"
    server_version = "ReportServerStandIn/1.0"

    def _send(self, status, body, content_type):
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(body)

    def _send_json(self, obj):
        self._send(200, json.dumps(obj, ensure_ascii=False).encode("utf-8"),
                   "application/json; charset=utf-8")

    def _read_body(self):
        if "chunked" in self.headers.get("Transfer-Encoding", "").lower():
            data = b""
            while True:
                size = int(self.rfile.readline().split(b";")[0].strip(), 16)
                if size == 0:
                    while self.rfile.readline() not in (b"\r\n", b"\n", b""):
                        pass
                    return data
                data += self.rfile.read(size)
                self.rfile.readline()
        return self.rfile.read(int(self.headers.get("Content-Length") or 0))

    def do_GET(self):
        path = unquote(urlsplit(self.path).path)
        if path == "/shutdown":
            self._send(200, b"shutting down\n", "text/plain; charset=utf-8")
            threading.Thread(target=self.server.shutdown, daemon=True).start()
            return
        if path.startswith("/files/"):
            name = path[len("/files/"):]
            full = os.path.realpath(os.path.join(FILES_DIR, name))
            if (os.path.dirname(full) == os.path.realpath(FILES_DIR) and os.path.isfile(full)):
                with open(full, "rb") as f:
                    body = f.read()
                ext = os.path.splitext(full)[1].lower()
                self._send(200, body, CONTENT_TYPES.get(ext, "application/octet-stream"))
                return
        self._send(404, b"not found\n", "text/plain; charset=utf-8")

    do_HEAD = do_GET

    def do_POST(self):
        path = urlsplit(self.path).path
        body = self._read_body()
        if path != "/rpt/executeQuery":
            self._send(404, b"not found\n", "text/plain; charset=utf-8")
            return
        try:
            items = json.loads(body.decode("utf-8-sig"))
            if not isinstance(items, list) or not all(
                    isinstance(i, dict) and isinstance(i.get("querySQL"), str) for i in items):
                raise ValueError("body must be a JSON array of {querySQL, recordsetName}")
        except ValueError as e:
            self._send_json({"code": 1, "message": "bad request: %s" % e, "data": None})
            return
        try:
            xml = self.server.db.run(items)
        except (sqlite3.Error, sqlite3.Warning) as e:
            # (sqlite3.Warning: "You can only execute one statement at a time" before 3.12)
            self.log_message("query failed: %s", e)
            self._send_json({"code": 1, "message": str(e), "data": None})
            return
        self._send_json({"code": 0, "message": None, "data": xml})


def main():
    parser = argparse.ArgumentParser(description="CNISClient report server stand-in")
    parser.add_argument("--port", type=int, default=8090)
    args = parser.parse_args()
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.daemon_threads = True
    server.block_on_close = False  # idle keep-alive connections must not hold up the exit
    server.db = Database(SEED_SQL)
    print("report server stand-in ready on http://127.0.0.1:%d/ (files under /files/)"
          % server.server_address[1], flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass
    finally:
        server.server_close()


if __name__ == "__main__":
    main()
