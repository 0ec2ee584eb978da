-- The database of the price service: one table an entity of DomainLayer, and the data the code names.
CREATE TABLE IF NOT EXISTS lableprice (
    id integer PRIMARY KEY,
    enname text NOT NULL,
    faname text NOT NULL,
    pricechanges double precision,
    pricechangesbuy double precision,
    statuslable boolean NOT NULL DEFAULT true,
    currency text
);

CREATE TABLE IF NOT EXISTS pricesource (
    id serial PRIMARY KEY,
    name text NOT NULL,
    isdefault boolean NOT NULL DEFAULT false
);

CREATE TABLE IF NOT EXISTS prices (
    id serial PRIMARY KEY,
    lableid integer NOT NULL,
    price double precision NOT NULL,
    datetimecreate timestamp NOT NULL,
    receiveddatafrom text,
    pricesourceid integer
);

CREATE TABLE IF NOT EXISTS tempoldprice (
    lableid integer NOT NULL,
    category text NOT NULL,
    price text,
    lablename text,
    pricenum double precision NOT NULL,
    PRIMARY KEY (lableid, category)
);

CREATE TABLE IF NOT EXISTS setting (
    name text PRIMARY KEY,
    value text
);

CREATE TABLE IF NOT EXISTS postfilter (
    id serial PRIMARY KEY,
    name text NOT NULL,
    isactive boolean NOT NULL DEFAULT true,
    channelusername text NOT NULL
);

CREATE TABLE IF NOT EXISTS postfilteritem (
    id serial PRIMARY KEY,
    postfilterid integer NOT NULL,
    lableid integer NOT NULL,
    regex text NOT NULL
);

CREATE TABLE IF NOT EXISTS storelableprice (
    id serial PRIMARY KEY,
    storeid integer NOT NULL,
    lablepriceid integer NOT NULL,
    customname text,
    pricechangessale double precision,
    pricechangesbuy double precision,
    statuslable boolean NOT NULL DEFAULT true,
    pricesourceid integer
);

CREATE TABLE IF NOT EXISTS storeapi (
    id serial PRIMARY KEY,
    storeid integer,
    expiredate timestamp NOT NULL,
    lableids text,
    token text NOT NULL UNIQUE
);

CREATE TABLE IF NOT EXISTS storeapilog (
    storeapiid integer NOT NULL,
    ip text NOT NULL,
    count integer NOT NULL,
    lastdatetime timestamp NOT NULL,
    PRIMARY KEY (storeapiid, ip)
);

CREATE TABLE IF NOT EXISTS channel (
    id serial PRIMARY KEY,
    chatid bigint NOT NULL,
    storeid integer
);

CREATE TABLE IF NOT EXISTS lastmessageidchannelnotedite (
    id serial PRIMARY KEY,
    channelid integer NOT NULL,
    messageid integer
);

CREATE TABLE IF NOT EXISTS user_op (
    id serial PRIMARY KEY,
    username text NOT NULL UNIQUE,
    password text NOT NULL,
    fname text,
    lname text,
    phone text,
    officeaddress text,
    officenember text,
    description text,
    validated boolean NOT NULL DEFAULT false,
    datetimecreate timestamp NOT NULL,
    validuntildate timestamp NOT NULL
);

INSERT INTO lableprice (id, enname, faname, currency) VALUES
    (1, 'ounce', 'انس طلا', 'دلار'),
    (3, 'Gram_18', 'گرم طلای ۱۸ عیار', 'تومان'),
    (13, 'Sek_Tamam', 'سکه تمام بهار آزادی', 'تومان'),
    (23, 'dollar', 'دلار', 'تومان'),
    (32, 'mesghal', 'مثقال طلای آبشده', 'تومان'),
    (33, 'Gram_24', 'گرم طلای ۲۴ عیار', 'تومان'),
    (39, 'Gram_20', 'گرم طلای ۲۰ عیار', 'تومان'),
    (40, 'mesghal_18', 'مثقال ۱۸ عیار', 'تومان'),
    (41, 'mesghal_20', 'مثقال ۲۰ عیار', 'تومان'),
    (46, 'mesghal_21', 'مثقال ۲۱ عیار', 'تومان'),
    (47, 'Gram_21', 'گرم طلای ۲۱ عیار', 'تومان'),
    (54, 'Geram_Shemsh_995', 'گرم شمش ۹۹.۵', 'تومان'),
    (56, 'ArzesheTalaeeSekeh', 'ارزش طلایی سکه', 'تومان'),
    (57, 'world_gold', 'طلای جهانی', 'تومان'),
    (59, 'mesghal_fardaei', 'مثقال آبشده فردایی', 'تومان'),
    (60, 'mesghal_pasfardaei', 'مثقال آبشده پس‌فردایی', 'تومان'),
    (67, 'TavizMotefaregheh', 'تعدیل معاملات مقیم گرم طلا ۱۸ عیار', 'تومان'),
    (68, 'KharidMotefaregheh', 'تعدیل مابه‌التفاوت طلا', 'تومان'),
    (69, 'Sekeh_Tamam_QeireBanki', 'سکه تمام ضرب بانک مرکزی', 'تومان'),
    (70, 'Sekeh_nim_QeireBanki', 'نیم سکه ضرب بانک مرکزی', 'تومان'),
    (71, 'Sekeh_rob_QeireBanki', 'ربع سکه ضرب بانک مرکزی', 'تومان')
ON CONFLICT DO NOTHING;

INSERT INTO setting (name, value) VALUES
    ('send_abshode_to_tv', 'mesghal'),
    ('ops_OnlineUser', '0'),
    ('ops_CountUpState', '0')
ON CONFLICT DO NOTHING;

INSERT INTO pricesource (id, name, isdefault) VALUES (1, 'پیش‌فرض', true) ON CONFLICT DO NOTHING;
SELECT setval('pricesource_id_seq', (SELECT max(id) FROM pricesource));
