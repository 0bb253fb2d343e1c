// Tests of the MongoDB server stand-in (stubs/mongodb/server.js): starts it on a free port and talks
// the wire protocol with bson, as a driver does.
'use strict';

const test = require('node:test');
const assert = require('node:assert');
const net = require('net');
const path = require('path');
const { spawn } = require('child_process');
const BSON = require('bson');

let server;
let socket;
let port;
let requestId = 1;
let received = Buffer.alloc(0);
let waiting = null;

function frame(opCode, body) {
  const head = Buffer.alloc(16);
  head.writeInt32LE(16 + body.length, 0);
  head.writeInt32LE(requestId++, 4);
  head.writeInt32LE(opCode, 12);
  return Buffer.concat([head, body]);
}

function nextReply() {
  return new Promise((resolve) => {
    waiting = resolve;
    drain();
  });
}

function drain() {
  if (!waiting || received.length < 4 || received.length < received.readInt32LE(0)) return;
  const msg = received.subarray(0, received.readInt32LE(0));
  received = received.subarray(msg.length);
  const resolve = waiting;
  waiting = null;
  const opCode = msg.readInt32LE(12);
  resolve({ opCode, doc: BSON.deserialize(msg.subarray(opCode === 1 ? 36 : 21)) });
}

function opQuery(ns, cmd) {
  const nsBytes = Buffer.from(ns + '\0');
  const fields = Buffer.alloc(8);
  fields.writeInt32LE(-1, 4);
  socket.write(frame(2004, Buffer.concat([Buffer.alloc(4), nsBytes, fields, BSON.serialize(cmd)])));
  return nextReply();
}

// An OP_MSG with a body section and, optionally, one document sequence (kind 1) section.
async function opMsg(cmd, sequenceName, docs) {
  const parts = [Buffer.alloc(4), Buffer.from([0]), BSON.serialize(cmd)];
  if (sequenceName) {
    const payload = Buffer.concat([Buffer.from(sequenceName + '\0'), ...docs.map((d) => BSON.serialize(d))]);
    const size = Buffer.alloc(4);
    size.writeInt32LE(4 + payload.length);
    parts.push(Buffer.from([1]), size, payload);
  }
  socket.write(frame(2013, Buffer.concat(parts)));
  return (await nextReply()).doc;
}

test.before(async () => {
  server = spawn(process.execPath, [path.join(__dirname, '..', 'server.js'), '--port', '0']);
  port = await new Promise((resolve) => {
    server.stdout.on('data', (d) => {
      const m = /listening on 127\.0\.0\.1:(\d+)/.exec(String(d));
      if (m) resolve(Number(m[1]));
    });
  });
  socket = net.connect(port, '127.0.0.1');
  socket.on('data', (chunk) => {
    received = Buffer.concat([received, chunk]);
    drain();
  });
  await new Promise((resolve) => socket.once('connect', resolve));
});

test.after(() => {
  socket.destroy();
  server.kill();
});

test('handshake over OP_QUERY, then hello over OP_MSG', async () => {
  const reply = await opQuery('admin.$cmd', { isMaster: 1, helloOk: true });
  assert.strictEqual(reply.opCode, 1);
  assert.strictEqual(reply.doc.ismaster, true);
  assert.ok(reply.doc.maxWireVersion >= 6);
  const hello = await opMsg({ hello: 1, $db: 'admin' });
  assert.strictEqual(hello.isWritablePrimary, true);
});

test('insert from a document sequence, then find with filter, sort, skip and limit and getMore', async () => {
  const docs = [5, 1, 4, 2, 3].map((n) => ({ _id: 'k' + n, n, even: n % 2 === 0 }));
  const inserted = await opMsg({ insert: 'things', ordered: true, $db: 't' }, 'documents', docs);
  assert.strictEqual(inserted.n, 5);

  const found = await opMsg({ find: 'things', filter: { n: { $gt: 1 } }, sort: { n: -1 }, skip: 1, limit: 3, batchSize: 2, $db: 't' });
  assert.deepStrictEqual(found.cursor.firstBatch.map((d) => d.n), [4, 3]);
  const more = await opMsg({ getMore: found.cursor.id, collection: 'things', $db: 't' });
  assert.deepStrictEqual(more.cursor.nextBatch.map((d) => d.n), [2]);
  assert.strictEqual(Number(more.cursor.id), 0);
});

test('a unique index refuses a duplicate with E11000', async () => {
  const created = await opMsg({ createIndexes: 'people', indexes: [{ key: { email: 1 }, name: 'email_1', unique: true }], $db: 't' });
  assert.strictEqual(created.ok, 1);
  await opMsg({ insert: 'people', $db: 't' }, 'documents', [{ email: 'a@b.c' }]);
  const dup = await opMsg({ insert: 'people', $db: 't' }, 'documents', [{ email: 'b@b.c' }, { email: 'a@b.c' }]);
  assert.strictEqual(dup.n, 1);
  assert.strictEqual(dup.writeErrors[0].index, 1);
  assert.strictEqual(dup.writeErrors[0].code, 11000);
  assert.match(dup.writeErrors[0].errmsg, /index: email_1 dup key: \{ email: "a@b\.c" \}/);

  const upd = await opMsg({ update: 'people', $db: 't' }, 'updates', [{ q: { email: 'b@b.c' }, u: { $set: { email: 'a@b.c' } } }]);
  assert.strictEqual(upd.writeErrors[0].code, 11000);
});
