// Stand-in for the MongoDB server, for local runs and tests: a small in-memory server speaking the
// MongoDB wire protocol (OP_QUERY handshake, OP_MSG commands). Query matching, updates, sorting,
// projection and aggregation are handed to the npm package mingo; BSON to the npm package bson.
// Start: node server.js --port 27017 (or MONGODB_STUB_PORT). Binds 127.0.0.1 only. Data is kept in memory.
'use strict';

const net = require('net');
const vm = require('vm');
const BSON = require('bson');
const mingo = require('mingo');

const { ObjectId, Long, Code, Binary, EJSON } = BSON;

const OP_REPLY = 1;
const OP_QUERY = 2004;
const OP_MSG = 2013;
const MAX_BSON = 16 * 1024 * 1024;
const MAX_MESSAGE = 48000000;
const DEFAULT_FIRST_BATCH = 101;

// Binary values (Guids) compare by their bytes in mingo, which compares custom types through toString().
const binaryToString = Binary.prototype.toString;
Binary.prototype.toString = function (encoding) {
  return encoding ? binaryToString.call(this, encoding) : this.sub_type + ':' + binaryToString.call(this, 'hex');
};

const DESERIALIZE = { promoteLongs: true, promoteValues: true, promoteBuffers: false, bsonRegExp: false };
const SERIALIZE = { ignoreUndefined: true };

class CommandError extends Error {
  constructor(code, codeName, message, extra) {
    super(message);
    this.code = code;
    this.codeName = codeName;
    this.extra = extra || {};
  }
}

// ---- storage ----------------------------------------------------------------------------------

const databases = new Map(); // db name -> Map(collection name -> { docs, indexes })
const cursors = new Map(); // id -> { ns, docs }
let nextCursorId = 1;
let nextConnectionId = 1;

function getDb(dbName, create) {
  let db = databases.get(dbName);
  if (!db && create) {
    db = new Map();
    databases.set(dbName, db);
  }
  return db;
}

function getColl(dbName, name, create) {
  const db = getDb(dbName, create);
  if (!db) return undefined;
  let coll = db.get(name);
  if (!coll && create) {
    coll = { docs: [], indexes: [{ v: 2, key: { _id: 1 }, name: '_id_', unique: true }] };
    db.set(name, coll);
  }
  return coll;
}

function clone(doc) {
  return BSON.deserialize(BSON.serialize(doc, SERIALIZE), DESERIALIZE);
}

function withIdFirst(doc) {
  if (doc._id === undefined) doc = { _id: new ObjectId(), ...doc };
  else if (Object.keys(doc)[0] !== '_id') {
    const { _id, ...rest } = doc;
    doc = { _id, ...rest };
  }
  return doc;
}

// ---- query helpers (mingo) --------------------------------------------------------------------

// $where: a JavaScript function or expression, evaluated per document with `this` bound to it.
function compileWhere(source) {
  const code = source instanceof Code ? source.code : String(source);
  const context = vm.createContext({});
  if (/^\s*function\b/.test(code)) return vm.runInContext('(' + code + ')', context);
  try {
    return vm.runInContext('(function () { return (' + code + '); })', context);
  } catch (e) {
    return vm.runInContext('(function () {' + code + '\n})', context);
  }
}

function prepFilter(value) {
  if (Array.isArray(value)) return value.map(prepFilter);
  if (value && typeof value === 'object' && Object.getPrototypeOf(value) === Object.prototype) {
    const out = {};
    for (const [k, v] of Object.entries(value)) out[k] = k === '$where' ? compileWhere(v) : prepFilter(v);
    return out;
  }
  return value;
}

function query(filter) {
  return new mingo.Query(prepFilter(filter || {}), { scriptEnabled: true });
}

function findDocs(coll, filter, sort, skip, limit, projection) {
  const docs = coll ? coll.docs : [];
  const proj = projection && Object.keys(projection).length ? projection : undefined;
  let cursor = query(filter).find(docs, proj);
  if (sort && Object.keys(sort).length) cursor = cursor.sort(sort);
  if (skip) cursor = cursor.skip(skip);
  if (limit) cursor = cursor.limit(Math.abs(limit));
  return cursor.all();
}

function runPipeline(dbName, coll, pipeline) {
  const docs = coll ? coll.docs.map(clone) : [];
  const options = {
    scriptEnabled: true,
    collectionResolver: (name) => {
      const other = getColl(dbName, name, false);
      return other ? other.docs.map(clone) : [];
    },
  };
  return new mingo.Aggregator(prepFilter(pipeline), options).run(docs);
}

function applyUpdate(doc, update, filter, arrayFilters, inserting) {
  let modifier = update;
  if (!Array.isArray(update)) {
    const { $setOnInsert, ...rest } = update;
    modifier = rest;
    if (inserting && $setOnInsert) modifier = { ...rest, $set: { ...(rest.$set || {}), ...$setOnInsert } };
    // As MongoDB does, $set may name _id with the value the document has (or gets on insert); only a change is refused.
    if (modifier.$set && '_id' in modifier.$set) {
      const { _id, ...others } = modifier.$set;
      if (doc._id === undefined) doc = { _id, ...doc };
      if (EJSON.stringify(_id, { relaxed: true }) === EJSON.stringify(doc._id, { relaxed: true })) modifier = { ...modifier, $set: others };
    }
    if (Object.keys(modifier).length === 0) return doc;
  }
  const docs = [clone(doc)];
  mingo.updateOne(docs, prepFilter(filter || {}), modifier, { arrayFilters: arrayFilters || [] }, { scriptEnabled: true });
  return docs[0];
}

function isOperatorUpdate(update) {
  return Array.isArray(update) || Object.keys(update).some((k) => k.startsWith('$'));
}

// Equality fields of an upsert's filter seed the inserted document.
function equalityFields(filter, out) {
  for (const [k, v] of Object.entries(filter || {})) {
    if (k === '$and' && Array.isArray(v)) v.forEach((f) => equalityFields(f, out));
    else if (k.startsWith('$')) continue;
    else if (v && typeof v === 'object' && Object.getPrototypeOf(v) === Object.prototype) {
      const keys = Object.keys(v);
      if (keys.length && keys.every((x) => x.startsWith('$'))) {
        if ('$eq' in v) out[k] = v.$eq;
      } else out[k] = v;
    } else if (!(v instanceof RegExp)) out[k] = v;
  }
  return out;
}

function upsertDocument(filter, update, arrayFilters) {
  let doc;
  if (isOperatorUpdate(update)) {
    const seed = equalityFields(filter, {});
    doc = Object.keys(seed).length ? applyUpdate({}, { $set: seed }, {}, []) : {};
    doc = applyUpdate(doc, update, {}, arrayFilters, true);
  } else {
    doc = clone(update);
    const seed = equalityFields(filter, {});
    if (doc._id === undefined && seed._id !== undefined) doc._id = seed._id;
  }
  return withIdFirst(doc);
}

function replaceDocument(old, replacement) {
  const { _id, ...rest } = clone(replacement);
  return { _id: old._id, ...rest };
}

// ---- unique indexes ---------------------------------------------------------------------------

function getPath(doc, path) {
  let value = doc;
  for (const part of path.split('.')) {
    if (value === null || value === undefined || typeof value !== 'object') return undefined;
    value = value[part];
  }
  return value;
}

function indexKey(index, doc) {
  const keyValue = {};
  let present = false;
  for (const field of Object.keys(index.key)) {
    const value = getPath(doc, field);
    if (value !== undefined) present = true;
    keyValue[field] = value === undefined ? null : value;
  }
  if (index.sparse && !present) return null;
  if (index.partialFilterExpression && !query(index.partialFilterExpression).test(doc)) return null;
  return { keyValue, text: EJSON.stringify(Object.values(keyValue), { relaxed: true }) };
}

function formatValue(value) {
  if (typeof value === 'string') return JSON.stringify(value);
  if (value instanceof ObjectId) return "ObjectId('" + value.toHexString() + "')";
  if (value instanceof Date) return 'new Date(' + value.getTime() + ')';
  if (value === null || typeof value !== 'object') return String(value);
  return EJSON.stringify(value, { relaxed: true });
}

function duplicateKeyError(dbName, collName, index, keyValue) {
  const dup = Object.entries(keyValue).map(([k, v]) => k + ': ' + formatValue(v)).join(', ');
  return new CommandError(11000, 'DuplicateKey',
    'E11000 duplicate key error collection: ' + dbName + '.' + collName + ' index: ' + index.name + ' dup key: { ' + dup + ' }',
    { keyPattern: index.key, keyValue });
}

// Throws a duplicate key error when `doc` collides with another document (other than `replacing`).
function checkUnique(dbName, collName, coll, doc, replacing) {
  for (const index of coll.indexes) {
    if (!index.unique) continue;
    const key = indexKey(index, doc);
    if (!key) continue;
    for (const other of coll.docs) {
      if (other === replacing) continue;
      const otherKey = indexKey(index, other);
      if (otherKey && otherKey.text === key.text) throw duplicateKeyError(dbName, collName, index, key.keyValue);
    }
  }
}

// ---- cursors ----------------------------------------------------------------------------------

function takeBatch(docs, batchSize) {
  const batch = [];
  let size = 0;
  const max = batchSize > 0 ? batchSize : Infinity;
  while (docs.length && batch.length < max) {
    const docSize = BSON.calculateObjectSize(docs[0], SERIALIZE);
    if (batch.length && size + docSize > MAX_BSON - 64 * 1024) break;
    size += docSize;
    batch.push(docs.shift());
  }
  return batch;
}

function cursorReply(ns, docs, batchSize, singleBatch) {
  const remaining = docs.slice();
  const firstBatch = takeBatch(remaining, batchSize === undefined ? DEFAULT_FIRST_BATCH : batchSize);
  let id = 0;
  if (remaining.length && !singleBatch) {
    id = nextCursorId++;
    cursors.set(id, { ns, docs: remaining });
  }
  return { cursor: { firstBatch, id: Long.fromNumber(id), ns }, ok: 1 };
}

function cursorIdOf(value) {
  return value instanceof Long ? value.toNumber() : Number(value);
}

// ---- commands ---------------------------------------------------------------------------------

function sectionDocs(cmd, sequences, name) {
  return cmd[name] || sequences[name] || [];
}

function writeErrorOf(e, index) {
  const err = { index, code: e.code || 2, errmsg: e.message };
  if (e.codeName === 'DuplicateKey') Object.assign(err, e.extra);
  return err;
}

function writeResult(result, writeErrors) {
  if (writeErrors.length) result.writeErrors = writeErrors;
  result.ok = 1;
  return result;
}

const commands = {
  hello(cmd, ctx) { return helloReply(cmd, ctx, false); },
  ismaster(cmd, ctx) { return helloReply(cmd, ctx, true); },
  ping() { return { ok: 1 }; },
  buildinfo() {
    return { version: '6.0.0', gitVersion: 'stub', versionArray: [6, 0, 0, 0], bits: 64, maxBsonObjectSize: MAX_BSON, ok: 1 };
  },
  getlasterror() { return { n: 0, err: null, ok: 1 }; },
  endsessions() { return { ok: 1 }; },

  find(cmd, ctx) {
    const coll = getColl(ctx.db, cmd.find, false);
    const docs = findDocs(coll, cmd.filter, cmd.sort, cmd.skip, cmd.limit, cmd.projection);
    return cursorReply(ctx.db + '.' + cmd.find, docs, cmd.batchSize, cmd.singleBatch);
  },

  getmore(cmd, ctx) {
    const id = cursorIdOf(cmd.getMore);
    const cursor = cursors.get(id);
    if (!cursor) throw new CommandError(43, 'CursorNotFound', 'cursor id ' + id + ' not found');
    const nextBatch = takeBatch(cursor.docs, cmd.batchSize || 0);
    if (!cursor.docs.length) cursors.delete(id);
    return { cursor: { nextBatch, id: Long.fromNumber(cursor.docs.length ? id : 0), ns: cursor.ns }, ok: 1 };
  },

  killcursors(cmd) {
    const killed = [];
    const notFound = [];
    for (const value of cmd.cursors || []) {
      const id = cursorIdOf(value);
      (cursors.delete(id) ? killed : notFound).push(Long.fromNumber(id));
    }
    return { cursorsKilled: killed, cursorsNotFound: notFound, cursorsAlive: [], cursorsUnknown: [], ok: 1 };
  },

  count(cmd, ctx) {
    const coll = getColl(ctx.db, cmd.count, false);
    const n = findDocs(coll, cmd.query, undefined, cmd.skip, cmd.limit).length;
    return { n, ok: 1 };
  },

  aggregate(cmd, ctx) {
    const coll = getColl(ctx.db, cmd.aggregate, false);
    const docs = runPipeline(ctx.db, coll, cmd.pipeline || []);
    return cursorReply(ctx.db + '.' + cmd.aggregate, docs, (cmd.cursor || {}).batchSize);
  },

  insert(cmd, ctx, sequences) {
    const coll = getColl(ctx.db, cmd.insert, true);
    const documents = sectionDocs(cmd, sequences, 'documents');
    const writeErrors = [];
    let n = 0;
    for (let i = 0; i < documents.length; i++) {
      try {
        const doc = withIdFirst(documents[i]);
        checkUnique(ctx.db, cmd.insert, coll, doc, null);
        coll.docs.push(doc);
        n++;
      } catch (e) {
        writeErrors.push(writeErrorOf(e, i));
        if (cmd.ordered !== false) break;
      }
    }
    return writeResult({ n }, writeErrors);
  },

  update(cmd, ctx, sequences) {
    const coll = getColl(ctx.db, cmd.update, true);
    const updates = sectionDocs(cmd, sequences, 'updates');
    const writeErrors = [];
    const upserted = [];
    let n = 0;
    let nModified = 0;
    for (let i = 0; i < updates.length; i++) {
      const { q, u, upsert, multi, arrayFilters } = updates[i];
      try {
        const matches = findDocs(coll, q, undefined, 0, multi ? 0 : 1);
        if (!matches.length && upsert) {
          const doc = upsertDocument(q, u, arrayFilters);
          checkUnique(ctx.db, cmd.update, coll, doc, null);
          coll.docs.push(doc);
          upserted.push({ index: i, _id: doc._id });
          n++;
          continue;
        }
        for (const old of matches) {
          const doc = isOperatorUpdate(u) ? applyUpdate(old, u, q, arrayFilters, false) : replaceDocument(old, u);
          n++;
          if (BSON.serialize(doc).equals(BSON.serialize(old))) continue;
          checkUnique(ctx.db, cmd.update, coll, doc, old);
          coll.docs[coll.docs.indexOf(old)] = doc;
          nModified++;
        }
      } catch (e) {
        writeErrors.push(writeErrorOf(e, i));
        if (cmd.ordered !== false) break;
      }
    }
    const result = { n, nModified };
    if (upserted.length) result.upserted = upserted;
    return writeResult(result, writeErrors);
  },

  delete(cmd, ctx, sequences) {
    const coll = getColl(ctx.db, cmd.delete, false);
    const deletes = sectionDocs(cmd, sequences, 'deletes');
    let n = 0;
    for (const { q, limit } of deletes) {
      if (!coll) break;
      const matches = findDocs(coll, q, undefined, 0, limit ? 1 : 0);
      const gone = new Set(matches);
      coll.docs = coll.docs.filter((d) => !gone.has(d));
      n += matches.length;
    }
    return writeResult({ n }, []);
  },

  findandmodify(cmd, ctx) {
    const collName = cmd.findAndModify || cmd.findandmodify;
    const coll = getColl(ctx.db, collName, true);
    const old = findDocs(coll, cmd.query, cmd.sort, 0, 1)[0];
    const project = (doc) => (doc && cmd.fields && Object.keys(cmd.fields).length
      ? mingo.find([doc], {}, cmd.fields).all()[0] : doc) || null;
    if (cmd.remove) {
      if (old) coll.docs = coll.docs.filter((d) => d !== old);
      return { lastErrorObject: { n: old ? 1 : 0 }, value: project(old), ok: 1 };
    }
    const update = cmd.update || {};
    if (!old) {
      if (!cmd.upsert) return { lastErrorObject: { n: 0, updatedExisting: false }, value: null, ok: 1 };
      const doc = upsertDocument(cmd.query, update, cmd.arrayFilters);
      checkUnique(ctx.db, collName, coll, doc, null);
      coll.docs.push(doc);
      return { lastErrorObject: { n: 1, updatedExisting: false, upserted: doc._id }, value: cmd.new ? project(doc) : null, ok: 1 };
    }
    const doc = isOperatorUpdate(update) ? applyUpdate(old, update, cmd.query, cmd.arrayFilters, false) : replaceDocument(old, update);
    checkUnique(ctx.db, collName, coll, doc, old);
    coll.docs[coll.docs.indexOf(old)] = doc;
    return { lastErrorObject: { n: 1, updatedExisting: true }, value: project(cmd.new ? doc : old), ok: 1 };
  },

  createindexes(cmd, ctx) {
    const existed = !!getColl(ctx.db, cmd.createIndexes, false);
    const coll = getColl(ctx.db, cmd.createIndexes, true);
    const before = coll.indexes.length;
    for (const spec of cmd.indexes || []) {
      if (coll.indexes.some((x) => x.name === spec.name)) continue;
      const index = { v: 2, ...spec };
      if (index.unique) {
        const seen = new Map();
        for (const doc of coll.docs) {
          const key = indexKey(index, doc);
          if (!key) continue;
          if (seen.has(key.text)) throw duplicateKeyError(ctx.db, cmd.createIndexes, index, key.keyValue);
          seen.set(key.text, doc);
        }
      }
      coll.indexes.push(index);
    }
    return { createdCollectionAutomatically: !existed, numIndexesBefore: before, numIndexesAfter: coll.indexes.length, ok: 1 };
  },

  listindexes(cmd, ctx) {
    const coll = getColl(ctx.db, cmd.listIndexes, false);
    if (!coll) throw new CommandError(26, 'NamespaceNotFound', 'ns does not exist: ' + ctx.db + '.' + cmd.listIndexes);
    return cursorReply(ctx.db + '.$cmd.listIndexes', coll.indexes.map(clone), (cmd.cursor || {}).batchSize);
  },

  listcollections(cmd, ctx) {
    const db = getDb(ctx.db, false);
    const infos = [...(db ? db.keys() : [])].map((name) => ({
      name, type: 'collection', options: {}, info: { readOnly: false }, idIndex: { v: 2, key: { _id: 1 }, name: '_id_' },
    }));
    const docs = query(cmd.filter).find(infos).all();
    return cursorReply(ctx.db + '.$cmd.listCollections', docs, (cmd.cursor || {}).batchSize);
  },

  create(cmd, ctx) {
    if (getColl(ctx.db, cmd.create, false)) {
      throw new CommandError(48, 'NamespaceExists', 'Collection ' + ctx.db + '.' + cmd.create + ' already exists.');
    }
    getColl(ctx.db, cmd.create, true);
    return { ok: 1 };
  },

  drop(cmd, ctx) {
    const db = getDb(ctx.db, false);
    const coll = db && db.get(cmd.drop);
    if (!coll) throw new CommandError(26, 'NamespaceNotFound', 'ns not found');
    db.delete(cmd.drop);
    return { ns: ctx.db + '.' + cmd.drop, nIndexesWas: coll.indexes.length, ok: 1 };
  },

  dropdatabase(cmd, ctx) {
    databases.delete(ctx.db);
    return { dropped: ctx.db, ok: 1 };
  },
};

function helloReply(cmd, ctx, legacy) {
  const reply = {};
  if (cmd.helloOk) reply.helloOk = true;
  if (legacy) reply.ismaster = true;
  else reply.isWritablePrimary = true;
  Object.assign(reply, {
    maxBsonObjectSize: MAX_BSON,
    maxMessageSizeBytes: MAX_MESSAGE,
    maxWriteBatchSize: 100000,
    localTime: new Date(),
    logicalSessionTimeoutMinutes: 30,
    connectionId: ctx.connectionId,
    minWireVersion: 0,
    maxWireVersion: 17,
    readOnly: false,
    ok: 1,
  });
  return reply;
}

function runCommand(cmd, ctx, sequences) {
  const name = Object.keys(cmd)[0];
  const handler = name && commands[name.toLowerCase()];
  try {
    if (!handler) throw new CommandError(59, 'CommandNotFound', "no such command: '" + name + "'");
    return handler(cmd, ctx, sequences || {});
  } catch (e) {
    const reply = { ok: 0, errmsg: e.message, code: e.code || 2, codeName: e.codeName || 'BadValue' };
    return Object.assign(reply, e.extra || {});
  }
}

// ---- wire protocol ----------------------------------------------------------------------------

function header(length, requestId, responseTo, opCode) {
  const buf = Buffer.alloc(16);
  buf.writeInt32LE(length, 0);
  buf.writeInt32LE(requestId, 4);
  buf.writeInt32LE(responseTo, 8);
  buf.writeInt32LE(opCode, 12);
  return buf;
}

let nextRequestId = 1;

function opMsgReply(responseTo, doc) {
  const body = BSON.serialize(doc, SERIALIZE);
  const flags = Buffer.alloc(5); // flagBits 0, section kind 0
  return Buffer.concat([header(16 + 5 + body.length, nextRequestId++, responseTo, OP_MSG), flags, body]);
}

function opReply(responseTo, doc) {
  const body = BSON.serialize(doc, SERIALIZE);
  const fields = Buffer.alloc(20);
  fields.writeInt32LE(0, 0); // responseFlags
  fields.writeBigInt64LE(0n, 4); // cursorID
  fields.writeInt32LE(0, 12); // startingFrom
  fields.writeInt32LE(1, 16); // numberReturned
  return Buffer.concat([header(16 + 20 + body.length, nextRequestId++, responseTo, OP_REPLY), fields, body]);
}

function readCString(buf, offset) {
  const end = buf.indexOf(0, offset);
  return { value: buf.toString('utf8', offset, end), next: end + 1 };
}

function handleOpMsg(msg, ctx) {
  const flagBits = msg.readUInt32LE(16);
  const end = msg.length - (flagBits & 1 ? 4 : 0);
  let offset = 20;
  let body = null;
  const sequences = {};
  while (offset < end) {
    const kind = msg[offset++];
    if (kind === 0) {
      const size = msg.readInt32LE(offset);
      body = BSON.deserialize(msg.subarray(offset, offset + size), DESERIALIZE);
      offset += size;
    } else {
      const size = msg.readInt32LE(offset);
      const sectionEnd = offset + size;
      const id = readCString(msg, offset + 4);
      const docs = [];
      let pos = id.next;
      while (pos < sectionEnd) {
        const docSize = msg.readInt32LE(pos);
        docs.push(BSON.deserialize(msg.subarray(pos, pos + docSize), DESERIALIZE));
        pos += docSize;
      }
      sequences[id.value] = docs;
      offset = sectionEnd;
    }
  }
  const reply = runCommand(body, { db: body.$db || 'admin', connectionId: ctx.connectionId }, sequences);
  if (flagBits & 2) return null; // moreToCome: the client expects no reply
  return opMsgReply(msg.readInt32LE(4), reply);
}

function handleOpQuery(msg, ctx) {
  const name = readCString(msg, 20);
  const offset = name.next + 8; // numberToSkip, numberToReturn
  const size = msg.readInt32LE(offset);
  let cmd = BSON.deserialize(msg.subarray(offset, offset + size), DESERIALIZE);
  if (cmd.$query) cmd = cmd.$query;
  const db = name.value.split('.')[0];
  let reply;
  if (name.value.endsWith('.$cmd')) reply = runCommand(cmd, { db, connectionId: ctx.connectionId });
  else reply = { $err: 'OP_QUERY is only supported for commands', code: 352, ok: 0 };
  return opReply(msg.readInt32LE(4), reply);
}

function handleConnection(socket) {
  const ctx = { connectionId: nextConnectionId++ };
  let pending = Buffer.alloc(0);
  socket.on('data', (chunk) => {
    pending = pending.length ? Buffer.concat([pending, chunk]) : chunk;
    while (pending.length >= 16) {
      const length = pending.readInt32LE(0);
      if (pending.length < length) break;
      const msg = pending.subarray(0, length);
      pending = pending.subarray(length);
      const opCode = msg.readInt32LE(12);
      let reply = null;
      try {
        if (opCode === OP_MSG) reply = handleOpMsg(msg, ctx);
        else if (opCode === OP_QUERY) reply = handleOpQuery(msg, ctx);
        else {
          socket.destroy();
          return;
        }
      } catch (e) {
        reply = opMsgReply(msg.readInt32LE(4), { ok: 0, errmsg: String(e && e.message), code: 1, codeName: 'InternalError' });
      }
      if (reply) socket.write(reply);
    }
  });
  socket.on('error', () => {});
}

function parsePort(argv) {
  const i = argv.indexOf('--port');
  if (i >= 0 && argv[i + 1] !== undefined) return Number(argv[i + 1]);
  if (process.env.MONGODB_STUB_PORT) return Number(process.env.MONGODB_STUB_PORT);
  return 27017;
}

const server = net.createServer(handleConnection);
server.listen(parsePort(process.argv.slice(2)), '127.0.0.1', () => {
  console.log('mongodb stub listening on 127.0.0.1:' + server.address().port);
});
