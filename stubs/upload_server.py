#!/usr/bin/env python3
# Stand-in for the evidence upload API, which this machine lacks. Listens on 127.0.0.1 only.
# POST /learner/evidence-upload takes multipart form data (userId, file), keeps a valid zip
# under <storage>/<userId>/ and answers {"Message":"Upload successful"}; an empty userId or a
# file that is no valid zip gets another Message.
# Usage: python3 upload_server.py <port> <storageFolder>
import io, json, os, sys, zipfile
from email.parser import BytesParser
from email.policy import HTTP
from http.server import BaseHTTPRequestHandler, HTTPServer


class UploadHandler(BaseHTTPRequestHandler):
    def do_POST(self):
        if self.path != "/learner/evidence-upload":
            return self.answer(404, "Not found")
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        form = BytesParser(policy=HTTP).parsebytes(
            b"Content-Type: " + self.headers.get("Content-Type", "").encode() + b"\r\n\r\n" + body)
        fields = {part.get_param("name", header="content-disposition"): part
                  for part in form.iter_parts()} if form.is_multipart() else {}
        user_id = fields["userId"].get_content().strip() if "userId" in fields else ""
        if not user_id:
            return self.answer(400, "userId is required")
        if "file" not in fields:
            return self.answer(400, "file is required")
        data = fields["file"].get_payload(decode=True)
        try:
            with zipfile.ZipFile(io.BytesIO(data)) as archive:
                if archive.testzip() is not None:
                    raise zipfile.BadZipFile()
        except zipfile.BadZipFile:
            return self.answer(400, "file is not a valid zip")
        folder = os.path.join(sys.argv[2], os.path.basename(user_id))
        os.makedirs(folder, exist_ok=True)
        with open(os.path.join(folder, os.path.basename(fields["file"].get_filename())), "wb") as f:
            f.write(data)
        self.answer(200, "Upload successful")

    def answer(self, status, message):
        body = json.dumps({"Message": message}).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1])), UploadHandler).serve_forever()
