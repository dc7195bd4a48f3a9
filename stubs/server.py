#!/usr/bin/env python3
"""Stand-in for the directory and map service (hosts tel.norronex and map.norronex), reached through http_proxy.

Usage: python3 stubs/server.py PORT. tel.norronex/api/ searches stubs/directory.json and answers an Atom feed;
map.norronex/chmap.jpg draws a plain PNG of w x h pixels whose colour follows the zoom zd (no map is rendered).
"""
import json, os, struct, sys, zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit
from xml.sax.saxutils import escape, quoteattr

DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), "directory.json")
FIELDS = ("type", "name", "firstname", "maidenname", "subname", "street", "streetno", "zip", "city", "pobox",
          "poboxzip", "poboxcity", "canton", "nopromo", "phone", "occupation")


def matches(entry, was, wo):
    def found(text, keys):
        return not text or any(text.lower() in value.lower() for key in keys
                               for value in ([entry.get(key, "")] if key != "category" else entry.get(key, [])))
    return found(was, ("name", "firstname", "occupation", "category")) and found(wo, ("zip", "city", "street", "canton"))


def feed(was, wo, maxnum):
    with open(DATA, encoding="utf-8") as f:
        hits = [e for e in json.load(f) if matches(e, was, wo)]
    out = ['<?xml version="1.0" encoding="utf-8"?>\n<feed xmlns="http://www.w3.org/2005/Atom" '
           'xmlns:openSearch="http://a9.com/-/spec/opensearchrss/1.0/" xmlns:tel="http://tel.norronex/api/tel">',
           "<title>tel.norronex</title>", "<openSearch:totalResults>%d</openSearch:totalResults>" % len(hits)]
    for e in hits[:maxnum]:
        out.append("<entry><id>%s</id>" % escape(e["id"]))
        out.append('<link href="http://tel.norronex/detail/%s" title="Details" rel="alternate" type="text/html"/>' % e["id"])
        out += ["<tel:%s>%s</tel:%s>" % (k, escape(e[k]), k) for k in FIELDS if k in e]
        out += ["<tel:category>%s</tel:category>" % escape(c) for c in e.get("category", [])]
        out += ["<tel:extra type=%s>%s</tel:extra>" % (quoteattr(t), escape(v)) for t, v in e.get("extra", {}).items()]
        out.append("<tel:copyright>%s</tel:copyright></entry>" % escape(e.get("copyright", "")))
    out.append("</feed>")
    return "\n".join(out).encode("utf-8")


def png(width, height, zoom):
    colour = bytes(((zoom * 37) % 256, (zoom * 91) % 256, 160, 255))
    raw = b"".join(b"\0" + colour * width for _ in range(height))
    chunk = lambda kind, data: struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 6, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(raw)) + chunk(b"IEND", b""))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        host = (url.hostname or self.headers.get("Host", "")).split(":")[0]
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        try:
            if host == "tel.norronex" and url.path == "/api/":
                body, kind = feed(query.get("was", ""), query.get("wo", ""), int(query.get("maxnum", "200"))), "application/atom+xml; charset=utf-8"
            elif host == "map.norronex" and url.path == "/chmap.jpg":
                body, kind = png(int(query["w"]), int(query["h"]), int(query["zd"])), "image/png"
            else:
                return self.send_error(404)
        except (KeyError, ValueError):
            return self.send_error(400)
        self.send_response(200)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
