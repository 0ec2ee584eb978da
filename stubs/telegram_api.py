#!/usr/bin/env python3
"""Stand-in for the Telegram Bot API, for this machine only (the real service cannot be reached here).

It serves, under /bot<token>/, the methods the site calls: sendMessage, editMessageText,
editMessageReplyMarkup, pinChatMessage, sendPhoto and sendSticker (multipart). It keeps each chat's
messages in memory with increasing message ids, their text, parse mode, reply markup and pin, and
answers as Telegram does: {"ok": true, "result": ...}, or {"ok": false, "error_code", "description"}.
GET /messages/<chat_id> lists what the bot sent to a chat, so a user or a test can see it.

Usage: python3 telegram_api.py [port]   (default 8081, on 127.0.0.1)
"""
import json
import sys
import time
from email.parser import BytesParser
from email.policy import HTTP
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from threading import Lock
from urllib.parse import unquote

chats = {}        # chat key (as the caller wrote it) -> list of messages
chat_ids = {}     # "@username" -> the numeric id handed out for it
lock = Lock()


def chat_of(key):
    key = str(key)
    if key.startswith("@"):
        numeric = chat_ids.setdefault(key, -1001000000000 - len(chat_ids))
        return {"id": numeric, "type": "channel", "title": key[1:], "username": key[1:]}
    numeric = int(key)
    return {"id": numeric, "type": "private" if numeric > 0 else "channel", "title": key}


def new_message(args, **content):
    key = str(args["chat_id"])
    messages = chats.setdefault(key, [])
    message = {"message_id": len(messages) + 1, "date": int(time.time()), "chat": chat_of(key), **content}
    if args.get("parse_mode"):
        message["parse_mode"] = args["parse_mode"]
    if args.get("reply_markup"):
        message["reply_markup"] = args["reply_markup"]
    messages.append(message)
    return message


def find_message(args):
    for message in chats.get(str(args.get("chat_id")), []):
        if message["message_id"] == int(args.get("message_id", 0)):
            return message
    return None


def file_of(args, field, width, height):
    data = args.get(field)
    size = len(data) if isinstance(data, bytes) else 0
    return {"file_id": f"{field}-{size}", "file_unique_id": f"{field}-{size}", "width": width, "height": height, "file_size": size}


def call(method, args):
    """Returns (result, None) or (None, (error_code, description))."""
    if "chat_id" not in args:
        return None, (400, "Bad Request: chat_id is empty")
    if method == "sendMessage":
        if not args.get("text"):
            return None, (400, "Bad Request: message text is empty")
        return new_message(args, text=args["text"]), None
    if method == "sendPhoto":
        return new_message(args, photo=[file_of(args, "photo", 1080, 1511)], caption=args.get("caption", "")), None
    if method == "sendSticker":
        sticker = file_of(args, "sticker", 512, 512)
        sticker.update(type="regular", is_animated=False, is_video=False)
        return new_message(args, sticker=sticker), None
    message = find_message(args)
    if message is None:
        return None, (400, "Bad Request: message to edit not found" if method.startswith("edit") else "Bad Request: message to pin not found")
    if method == "editMessageText":
        message["text"] = args.get("text", "")
        message["edit_date"] = int(time.time())
        if args.get("reply_markup"):
            message["reply_markup"] = args["reply_markup"]
        return message, None
    if method == "editMessageReplyMarkup":
        if args.get("reply_markup"):
            message["reply_markup"] = args["reply_markup"]
        else:
            message.pop("reply_markup", None)
        message["edit_date"] = int(time.time())
        return message, None
    if method == "pinChatMessage":
        message["pinned"] = True
        return True, None
    return None, (404, "Not Found: method not found")


def read_args(handler):
    body = handler.rfile.read(int(handler.headers.get("Content-Length") or 0))
    content_type = handler.headers.get("Content-Type", "")
    if content_type.startswith("multipart/form-data"):
        parsed = BytesParser(policy=HTTP).parsebytes(b"Content-Type: " + content_type.encode() + b"\r\n\r\n" + body)
        args = {}
        for part in parsed.iter_parts():
            name = part.get_param("name", header="content-disposition")
            data = part.get_payload(decode=True)
            args[name] = data if part.get_filename() else data.decode("utf-8")
        if isinstance(args.get("reply_markup"), str):
            args["reply_markup"] = json.loads(args["reply_markup"])
        return args
    return json.loads(body or b"{}")


class Handler(BaseHTTPRequestHandler):
    def answer(self, status, payload):
        body = json.dumps(payload, ensure_ascii=False).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_POST(self):
        parts = self.path.split("?")[0].strip("/").split("/")
        if len(parts) != 2 or not parts[0].startswith("bot"):
            return self.answer(404, {"ok": False, "error_code": 404, "description": "Not Found"})
        with lock:
            result, error = call(parts[1], read_args(self))
        if error:
            return self.answer(error[0], {"ok": False, "error_code": error[0], "description": error[1]})
        self.answer(200, {"ok": True, "result": result})

    def do_GET(self):
        parts = self.path.split("?")[0].strip("/").split("/")
        if len(parts) == 2 and parts[0] == "messages":
            with lock:
                return self.answer(200, {"ok": True, "result": chats.get(unquote(parts[1]), [])})
        self.answer(404, {"ok": False, "error_code": 404, "description": "Not Found"})

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8081
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
