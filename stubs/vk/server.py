#!/usr/bin/env python3
"""Stand-in for the social network's API and sign-in server, written from the calls in Api.cs and
MainForm.cs. It serves the sign-in pages and the XML methods over https (and http) on one port,
from data.json kept in memory (add and delete change it until the server stops).

    server.py [--port PORT] [--deny]    (--deny: the sign-in refuses)
"""
import argparse, io, json, math, os, secrets, socket, ssl, struct, wave
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit
from xml.sax.saxutils import escape

HERE = os.path.dirname(os.path.abspath(__file__))
with open(os.path.join(HERE, "data.json"), encoding="utf-8") as f:
    DATA = json.load(f)
TOKENS = {}  # token -> uid
DENY = False


class ApiError(Exception):
    def __init__(self, code, msg):
        self.code, self.msg = code, msg


def xml(tag, fields):
    return "<%s>%s</%s>" % (tag, "".join("<%s>%s</%s>" % (k, escape(str(v)), k) for k, v in fields), tag)


def user(uid):
    for u in DATA["users"]:
        if u["uid"] == uid:
            return u
    raise ApiError(100, "One of the parameters specified was missing or invalid: uid")


def number(q, name, default=0):
    try:
        return int(q.get(name, [default])[0] or default)
    except ValueError:
        raise ApiError(100, "One of the parameters specified was missing or invalid: " + name)


def track(t, host):
    return xml("audio", [(k, t[k]) for k in ("aid", "owner_id", "artist", "title", "duration")] +
               [("url", "http://%s/audio/%d.wav" % (host, t["aid"]))])


def find_track(aid, oid):
    for t in DATA["audio"]:
        if t["aid"] == aid and t["owner_id"] == oid:
            return t
    raise ApiError(100, "One of the parameters specified was missing or invalid: aid")


def method(name, q, me, host):
    uid = number(q, "uid") or me
    if name == "getProfiles":
        u = user(uid)
        return xml("user", [(k, u[k]) for k in ("uid", "first_name", "last_name", "photo_medium")])
    if name == "friends.get":
        user(uid)
        return "".join(xml("user", [(k, user(f)[k]) for k in ("uid", "first_name", "last_name", "photo_medium", "online")])
                       for f in DATA["friends"].get(str(uid), []))
    if name == "friends.getOnline":
        return "".join("<uid>%d</uid>" % f for f in DATA["friends"].get(str(me), []) if user(f)["online"])
    if name == "audio.get":
        album = number(q, "album_id")
        return "".join(track(t, host) for t in DATA["audio"]
                       if t["owner_id"] == uid and (not album or t.get("album_id") == album))
    if name == "audio.getAlbums":
        albums = [a for a in DATA["albums"] if a["owner_id"] == uid]
        return "<count>%d</count>" % len(albums) + "".join(
            xml("album", [(k, a[k]) for k in ("owner_id", "album_id", "title")]) for a in albums)
    if name == "audio.search":
        text, count = q.get("q", [""])[0].lower(), number(q, "count", 30)
        found = [t for t in DATA["audio"] if text in ("%s - %s" % (t["artist"], t["title"])).lower()]
        return "".join(track(t, host) for t in found[:count])
    if name == "audio.add":
        t = find_track(number(q, "aid"), number(q, "oid"))
        copy = {k: t[k] for k in ("artist", "title", "duration")}
        copy.update(aid=max(a["aid"] for a in DATA["audio"]) + 1, owner_id=me)
        DATA["audio"].append(copy)
        return "1"
    if name == "audio.delete":
        oid = number(q, "oid")
        if oid != me:
            raise ApiError(100, "One of the parameters specified was missing or invalid: oid")
        DATA["audio"].remove(find_track(number(q, "aid"), oid))
        return "1"
    raise ApiError(3, "Unknown method passed")


def wave_file(seconds):
    """A tone, 8 kHz mono 8-bit PCM, of the given length."""
    out = io.BytesIO()
    with wave.open(out, "wb") as w:
        w.setnchannels(1)
        w.setsampwidth(1)
        w.setframerate(8000)
        w.writeframes(bytes(128 + int(60 * math.sin(2 * math.pi * 440 * i / 8000)) for i in range(8000 * seconds)))
    return out.getvalue()


PAGE = "<html><head><title>%s</title></head><body>%s</body></html>"


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def send(self, code, body, ctype="text/html; charset=utf-8", headers=()):
        data = body if isinstance(body, bytes) else body.encode("utf-8")
        self.send_response(code)
        for k, v in headers:
            self.send_header(k, v)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        url = urlsplit(self.path)
        q = parse_qs(url.query)
        path = url.path
        if path == "/oauth/authorize":
            redirect = q.get("redirect_uri", ["https://%s/blank.html" % self.headers["Host"]])[0]
            if DENY:
                fragment = "error=access_denied&error_reason=user_denied&error_description=User%20denied%20your%20request"
            else:
                token = secrets.token_hex(16)
                TOKENS[token] = DATA["me"]
                fragment = "access_token=%s&expires_in=0&user_id=%d" % (token, DATA["me"])
            self.send(302, "", headers=[("Location", redirect + "#" + fragment)])
        elif path == "/blank.html":
            self.send(200, PAGE % ("OAuth", "Authorization"))
        elif path.startswith("/oauth/logout"):
            TOKENS.clear()
            self.send(200, PAGE % ("Logout", "Signed out"))
        elif path.startswith("/audio/") and path.endswith(".wav"):
            aid = path[len("/audio/"):-len(".wav")]
            t = [t for t in DATA["audio"] if str(t["aid"]) == aid]
            if t:
                self.send(200, wave_file(t[0]["duration"]), "audio/wav")
            else:
                self.send(404, PAGE % ("Not found", "Not found"))
        elif path.startswith("/method/") and path.endswith(".xml"):
            name = path[len("/method/"):-len(".xml")]
            try:
                me = TOKENS.get(q.get("access_token", [""])[0])
                if me is None:
                    raise ApiError(5, "User authorization failed")
                body = "<response>%s</response>" % method(name, q, me, self.headers["Host"])
            except ApiError as e:
                body = "<error><error_code>%d</error_code><error_msg>%s</error_msg></error>" % (e.code, escape(e.msg))
            self.send(200, '<?xml version="1.0" encoding="utf-8"?>' + body, "application/xml; charset=utf-8")
        else:
            self.send(404, PAGE % ("Not found", "Not found"))


class Server(ThreadingHTTPServer):
    daemon_threads = True

    def finish_request(self, request, client_address):
        # One port for both schemes: a TLS handshake starts with the byte 0x16.
        try:
            if request.recv(1, socket.MSG_PEEK) == b"\x16":
                request = self.tls.wrap_socket(request, server_side=True)
            super().finish_request(request, client_address)
        except (ssl.SSLError, OSError):
            pass
        finally:
            request.close()


def main():
    global DENY
    p = argparse.ArgumentParser()
    p.add_argument("--port", type=int, default=8443)
    p.add_argument("--deny", action="store_true")
    args = p.parse_args()
    DENY = args.deny
    server = Server(("127.0.0.1", args.port), Handler)
    server.tls = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    server.tls.load_cert_chain(os.path.join(HERE, "cert.pem"), os.path.join(HERE, "key.pem"))
    server.serve_forever()


if __name__ == "__main__":
    main()
