-- Master data: the world's items, enemies, where they appear, the floor events and the ranks.
CREATE TABLE item (item_id INTEGER PRIMARY KEY, item_code TEXT, name TEXT, name_en TEXT, description TEXT, description_en TEXT, max_qty INTEGER);
CREATE TABLE enemy (enemy_code TEXT PRIMARY KEY, name TEXT, name_en TEXT, level INTEGER, hp INTEGER, str INTEGER, def INTEGER, speed INTEGER, luck INTEGER, exp INTEGER, message TEXT, message_en TEXT, item_id INTEGER, item_drop_rate INTEGER);
CREATE TABLE enemy_condition (floor_code TEXT, distance_from INTEGER, distance_to INTEGER, enemy_code TEXT);
CREATE TABLE event (floor_code TEXT, distance INTEGER, map_code TEXT, move_back TEXT, move_front TEXT, condition_flag INTEGER, condition_flag_expression TEXT, condition_flag_num INTEGER, condition_item INTEGER, condition_item_expression TEXT, condition_item_num INTEGER);
CREATE TABLE rank (rank_id INTEGER PRIMARY KEY, name TEXT, name_en TEXT);

INSERT INTO item VALUES
(1, 'Item001', '古びた剣', 'Old Sword', 'ゴーレムの弱点を突ける古い剣。', 'An old sword that finds the Golem''s weak point.', 1),
(2, 'Item002', '薬草', 'Herb', 'どこにでもある薬草。', 'A common herb.', 3),
(41, 'Item041', '幸運のお守り', 'Lucky Charm', '会心の一撃のダメージが1%上がる。', 'Critical hits deal 1% more damage.', 100),
(42, 'Item042', '宝の地図', 'Treasure Map', '敵がアイテムを落としやすくなる。', 'Enemies drop items more often.', 100),
(43, 'Item043', '知恵の書', 'Book of Wisdom', '得られる経験値が1%上がる。', 'Exp gained rises by 1%.', 100),
(44, 'Item044', '呪いの人形', 'Cursed Doll', '敵の体力が0.01%下がる。', 'Enemy hp falls by 0.01%.', 100),
(50, 'Item050', '癒しの砂時計', 'Hourglass of Healing', 'ヒールの待ち時間が1秒短くなる。', 'Heal waits one second less.', 5),
(51, 'Item051', '炎の砂時計', 'Hourglass of Fire', 'ファイアの待ち時間が1秒短くなる。', 'Fire waits one second less.', 5),
(52, 'Item052', '風の砂時計', 'Hourglass of Wind', 'ワープの待ち時間が1秒短くなる。', 'Warp waits one second less.', 5),
(53, 'Item053', '影の砂時計', 'Hourglass of Shadow', 'エスケープの待ち時間が1秒短くなる。', 'Escape waits one second less.', 5),
(59, 'Item059', '逃げ足の靴', 'Boots of Flight', 'エスケープで戻る地点が1つ減る。', 'Escape takes you back one spot fewer.', 49),
(61, 'Item061', '太陽の宝珠', 'Sun Orb', '魔王の守りを破る宝珠の片割れ。', 'One of the orbs that break the Demon King''s guard.', 1),
(62, 'Item062', '月の宝珠', 'Moon Orb', '魔王の守りを破る宝珠の片割れ。', 'One of the orbs that break the Demon King''s guard.', 1);

INSERT INTO enemy VALUES
('Enemy001', 'スライム', 'Slime', 1, 8, 6, 1, 3, 3, 6, 'ぷるぷる震えている。', 'It wobbles.', 2, 3000),
('Enemy002', 'コウモリ', 'Bat', 2, 10, 6, 2, 6, 4, 9, '天井からぶら下がっていた。', 'It was hanging from the ceiling.', 41, 500),
('Enemy003', 'ゴブリン', 'Goblin', 4, 20, 9, 3, 5, 5, 15, '錆びた短剣を握っている。', 'It grips a rusty dagger.', 43, 1000),
('Enemy004', 'ガイコツ', 'Skeleton', 8, 40, 14, 6, 8, 6, 40, '骨が鳴る音がする。', 'Its bones rattle.', 61, 5000),
('Enemy005', 'ゴースト', 'Ghost', 10, 50, 16, 8, 10, 8, 60, '冷たい風が吹いた。', 'A cold wind blows.', 62, 5000),
('Enemy050', 'ゴーレム', 'Golem', 12, 120, 15, 8, 6, 6, 200, '古びた剣でしか傷つかない。', 'Only an old sword can hurt it.', 0, 0),
('Enemy160', '魔王', 'Demon King', 20, 300, 25, 12, 10, 10, 1000, '二つの宝珠が守りを破る。', 'Two orbs break its guard.', 0, 0);

INSERT INTO enemy_condition VALUES
('A', 2, 9, 'Enemy001'),
('A', 2, 9, 'Enemy002'),
('A', 6, 9, 'Enemy003'),
('B', 1, 4, 'Enemy004'),
('B', 1, 4, 'Enemy005');

INSERT INTO event VALUES
('A', 1, 'S', NULL, NULL, 2, '==', 0, NULL, NULL, NULL),
('A', 6, 'W', NULL, NULL, NULL, NULL, NULL, 1, '>=', 1),
('A', 10, NULL, NULL, 'B-1', NULL, NULL, NULL, NULL, NULL, NULL),
('B', 1, 'S', 'A-10', NULL, NULL, NULL, NULL, NULL, NULL, NULL),
('B', 4, 'D', NULL, NULL, 2, '>=', 1, 61, '>=', 1);

INSERT INTO rank VALUES
(1, 'ゴーレムを砕きし者', 'Golem Breaker'),
(2, '魔王を討ちし勇者', 'Hero of the Realm'),
(3, '伝説の勇者', 'Legend');
