-- The diary database bundled with the game, as SQL text: the UI texts by token in four languages
-- (localized_texts) and the diary entries per language (english, spanish, portuguese, german).
PRAGMA foreign_keys=OFF;
BEGIN TRANSACTION;
CREATE TABLE localized_texts (TOKEN TEXT PRIMARY KEY, EN TEXT, ES TEXT, PR TEXT, DE TEXT);
INSERT INTO localized_texts VALUES('BUYBUTTON_TEXT','Buy','Comprar','Comprar','Kaufen');
INSERT INTO localized_texts VALUES('BUYDESC_TEXT','Unlimited keys open every entry without waiting.','Las llaves ilimitadas abren cada entrada sin esperar.','As chaves ilimitadas abrem cada entrada sem esperar.','Unbegrenzte Schlüssel öffnen jeden Eintrag ohne Warten.');
INSERT INTO localized_texts VALUES('BUYKEY_TEXT','Buy keys','Comprar llaves','Comprar chaves','Schlüssel kaufen');
INSERT INTO localized_texts VALUES('CLAIMKEY','Claim your free key','Reclama tu llave gratis','Pegue sua chave grátis','Hol dir deinen Gratisschlüssel');
INSERT INTO localized_texts VALUES('CONFIRM_TEXT','Confirm','Confirmar','Confirmar','Bestätigen');
INSERT INTO localized_texts VALUES('CONTENT_TEXT','Each key unlocks one diary entry.','Cada llave abre una entrada del diario.','Cada chave abre uma entrada do diário.','Jeder Schlüssel öffnet einen Tagebucheintrag.');
INSERT INTO localized_texts VALUES('EPILOGUEMESSAGE_TEXT','The epilogue opens after season 2.','El epílogo se abre tras la temporada 2.','O epílogo abre depois da temporada 2.','Der Epilog öffnet sich nach Staffel 2.');
INSERT INTO localized_texts VALUES('INFINITEKEY_TEXT','Unlimited keys','Llaves ilimitadas','Chaves ilimitadas','Unbegrenzte Schlüssel');
INSERT INTO localized_texts VALUES('MESSAGE_TEXT','Unlimited keys bought!','¡Llaves ilimitadas compradas!','Chaves ilimitadas compradas!','Unbegrenzte Schlüssel gekauft!');
INSERT INTO localized_texts VALUES('MONTH_TEXT','May','Mayo','Maio','Mai');
INSERT INTO localized_texts VALUES('NETWORK_DESC','Could not reach the server. Check your connection.','No se pudo conectar con el servidor. Revisa tu conexión.','Não foi possível falar com o servidor. Verifique sua conexão.','Der Server ist nicht erreichbar. Prüfe deine Verbindung.');
INSERT INTO localized_texts VALUES('NETWORK_ERROR','Network error','Error de red','Erro de rede','Netzwerkfehler');
INSERT INTO localized_texts VALUES('NETWOR_ERROR','Network error','Error de red','Erro de rede','Netzwerkfehler');
INSERT INTO localized_texts VALUES('NEXTKEYIN','Next free key in','Próxima llave gratis en','Próxima chave grátis em','Nächster Gratisschlüssel in');
INSERT INTO localized_texts VALUES('NEXTSEASON_TEXT','Next season','Siguiente temporada','Próxima temporada','Nächste Staffel');
INSERT INTO localized_texts VALUES('NEXT_TEXT','Next','Siguiente','Próxima','Weiter');
INSERT INTO localized_texts VALUES('NONET_DESC','Check your internet connection and try again.','Revisa tu conexión a internet e inténtalo de nuevo.','Verifique sua conexão com a internet e tente de novo.','Prüfe deine Internetverbindung und versuche es erneut.');
INSERT INTO localized_texts VALUES('NOW_TEXT','Now!','¡Ya!','Agora!','Jetzt!');
INSERT INTO localized_texts VALUES('NO_NET','No connection','Sin conexión','Sem conexão','Keine Verbindung');
INSERT INTO localized_texts VALUES('OK_BUTTON','OK','OK','OK','OK');
INSERT INTO localized_texts VALUES('OK_TEXT','OK','OK','OK','OK');
INSERT INTO localized_texts VALUES('OOPS_DESC','The purchase did not go through.','La compra no se completó.','A compra não foi concluída.','Der Kauf ist nicht zustande gekommen.');
INSERT INTO localized_texts VALUES('OOPS_TEXT','Oops!','¡Vaya!','Ops!','Hoppla!');
INSERT INTO localized_texts VALUES('POPUPMESSAGETITLE_TEXT','Message','Mensaje','Mensagem','Nachricht');
INSERT INTO localized_texts VALUES('PREVIOUS_TEXT','Previous','Anterior','Anterior','Zurück');
INSERT INTO localized_texts VALUES('RETRY','Retry','Reintentar','Tentar de novo','Erneut versuchen');
INSERT INTO localized_texts VALUES('SEASON2MESSAGE_TEXT','Finish season 1 to open season 2.','Termina la temporada 1 para abrir la temporada 2.','Termine a temporada 1 para abrir a temporada 2.','Beende Staffel 1, um Staffel 2 zu öffnen.');
INSERT INTO localized_texts VALUES('SETTINGS_CREDITS','Credits','Créditos','Créditos','Mitwirkende');
INSERT INTO localized_texts VALUES('SETTINGS_CREDITS_BODY','Story, art and code by the diary team.','Historia, arte y código del equipo del diario.','História, arte e código da equipe do diário.','Geschichte, Grafik und Code vom Tagebuch-Team.');
INSERT INTO localized_texts VALUES('SETTINGS_LANGUAGE','Language','Idioma','Idioma','Sprache');
INSERT INTO localized_texts VALUES('SETTINGS_LANG_ENG','English','English','English','English');
INSERT INTO localized_texts VALUES('SETTINGS_LANG_PORT','Português','Português','Português','Português');
INSERT INTO localized_texts VALUES('SETTINGS_LANG_SPN','Español','Español','Español','Español');
INSERT INTO localized_texts VALUES('SETTINGS_TITLE','Settings','Ajustes','Configurações','Einstellungen');
INSERT INTO localized_texts VALUES('SUCCESS_DESC','You got a free key!','¡Conseguiste una llave gratis!','Você ganhou uma chave grátis!','Du hast einen Gratisschlüssel bekommen!');
INSERT INTO localized_texts VALUES('SUCCESS_TEXT','Success','Éxito','Sucesso','Geschafft');
CREATE TABLE english (did INTEGER PRIMARY KEY, groupid INTEGER, subject TEXT, message TEXT, attachment TEXT, dateofentry TEXT, choice1 TEXT, choice2 TEXT, choice3 TEXT);
INSERT INTO english VALUES(1,1,'A new house','Dear diary, we moved into the house on the hill today. There are boxes everywhere, and a cat I have never seen sits on the porch.
[attach]0[/attach]
[p]Mum says the cat came with the house. I think it chose us. The house is on the old town map:[/p]
[link]https://example.com/old-town-map[/link]
[q]What should I call the cat?[/q][c]Pepper[/c][c]Captain[/c]',NULL,'May 2','[p]Pepper it is. She purred when I said it.[/p][next]2[/next]','[p]Captain it is. He looked at me as if he had always known.[/p][next]2[/next]',NULL);
INSERT INTO english VALUES(2,1,'The old letter','Dear diary, behind a loose board in my room I found a letter with no name on the envelope.
[attach]1[/attach]
[p]It says: the key is where the light falls first. It is signed only with an R.[/p]
[q]Should I tell Mum?[/q][c]Yes, tonight[/c][c]No, not yet[/c][c]Ask the neighbour first[/c]',NULL,'May 5','[p]Mum read it twice and smiled. She says old houses keep secrets.[/p][next]3[/next]','[p]I hid the letter in my drawer. It is my secret for now.[/p][next]3[/next]','[p]The neighbour went quiet, then said I should look at sunrise.[/p][next]3[/next]');
INSERT INTO english VALUES(3,1,'First day at school','Dear diary, new school, new faces. A girl called Lena sat next to me and lent me a pencil.
[p]She runs a club that maps the old paths in the woods. There is a page about it:[/p]
[link]https://example.com/paths-club[/link]
[q]Join the club?[/q][c]Sign up[/c][c]Think about it[/c]',NULL,'May 9','[p]I signed up. Our first walk is on Saturday.[/p][next]4[/next]','[p]I said I would think about it. Lena said the woods can wait.[/p][next]4[/next]',NULL);
INSERT INTO english VALUES(4,1,'Where the light falls','Dear diary, at six this morning the sun came through the attic window and lit one brick in the wall.
[p]The brick was loose. Behind it was a small iron key.[/p]
[q]What now?[/q][c]Keep it safe[/c][c]Show Lena[/c]',NULL,'May 14','[p]I put the key on a string around my neck.[/p][next]5[/next]','[p]Lena held the key to the light and said she knows which door it opens.[/p][next]5[/next]',NULL);
INSERT INTO english VALUES(5,2,'The locked gate','Dear diary, Lena and I followed the old path to a gate deep in the woods. Its lock is as big as my hand.
[p]The key fits. We did not turn it. Not yet.[/p]
[q]When do we go back?[/q][c]At dawn[/c][c]After school[/c]',NULL,'May 20','[p]We will meet at the gate at dawn.[/p][next]6[/next]','[p]We will go straight after school.[/p][next]6[/next]',NULL);
INSERT INTO english VALUES(6,2,'The garden','Dear diary, behind the gate is a garden nobody has kept for years, with a bench in the middle.
[attach]2[/attach]
[p]A letter R is carved in the bench, just like on my letter.[/p]
[q]Who can tell us about R?[/q][c]Mum[/c][c]The neighbour[/c]',NULL,'May 23','[p]Mum did not know, but she said to ask next door.[/p][next]7[/next]','[p]The neighbour asked us in for tea.[/p][next]7[/next]',NULL);
INSERT INTO english VALUES(7,2,'R','Dear diary, the neighbour laughed and told us that R was her sister, who lived in our house long ago and loved riddles.
[p]She left the garden to whoever found the key. I think that is us now.[/p]
[q]What will we do with the garden?[/q][c]Plant something new[/c][c]Keep it as it is[/c]',NULL,'May 27','[p]We planted sunflowers by the bench. Lena says R would like that.[/p][end][/end]','[p]We swept the path and left the rest as R had it.[/p][end][/end]',NULL);
CREATE TABLE spanish (did INTEGER PRIMARY KEY, groupid INTEGER, subject TEXT, message TEXT, attachment TEXT, dateofentry TEXT, choice1 TEXT, choice2 TEXT, choice3 TEXT);
INSERT INTO spanish VALUES(1,1,'Una casa nueva','Querido diario, hoy nos mudamos a la casa de la colina. Hay cajas por todas partes y un gato que nunca había visto está sentado en el porche.
[attach]0[/attach]
[p]Mamá dice que el gato venía con la casa. Yo creo que nos eligió. La casa sale en el viejo mapa del pueblo:[/p]
[link]https://example.com/old-town-map[/link]
[q]¿Cómo llamo al gato?[/q][c]Pimienta[/c][c]Capitán[/c]',NULL,'Mayo 2','[p]Se llama Pimienta. Ronroneó al oírlo.[/p][next]2[/next]','[p]Se llama Capitán. Me miró como si siempre lo hubiera sabido.[/p][next]2[/next]',NULL);
INSERT INTO spanish VALUES(2,1,'La carta vieja','Querido diario, detrás de una tabla suelta de mi cuarto encontré una carta sin nombre en el sobre.
[attach]1[/attach]
[p]Dice: la llave está donde cae primero la luz. Solo la firma una R.[/p]
[q]¿Se lo cuento a mamá?[/q][c]Sí, esta noche[/c][c]Todavía no[/c][c]Primero a la vecina[/c]',NULL,'Mayo 5','[p]Mamá la leyó dos veces y sonrió. Dice que las casas viejas guardan secretos.[/p][next]3[/next]','[p]Escondí la carta en mi cajón. Por ahora es mi secreto.[/p][next]3[/next]','[p]La vecina se quedó callada y luego me dijo que mirara al amanecer.[/p][next]3[/next]');
INSERT INTO spanish VALUES(3,1,'Primer día de clase','Querido diario, escuela nueva, caras nuevas. Una chica llamada Lena se sentó a mi lado y me prestó un lápiz.
[p]Dirige un club que dibuja mapas de los senderos del bosque. Hay una página sobre él:[/p]
[link]https://example.com/paths-club[/link]
[q]¿Me uno al club?[/q][c]Apuntarme[/c][c]Pensarlo[/c]',NULL,'Mayo 9','[p]Me apunté. La primera salida es el sábado.[/p][next]4[/next]','[p]Le dije que lo pensaría. Lena dijo que el bosque puede esperar.[/p][next]4[/next]',NULL);
INSERT INTO spanish VALUES(4,1,'Donde cae la luz','Querido diario, a las seis de la mañana el sol entró por la ventana del desván e iluminó un ladrillo de la pared.
[p]El ladrillo estaba suelto. Detrás había una pequeña llave de hierro.[/p]
[q]¿Y ahora qué?[/q][c]Guardarla bien[/c][c]Enseñársela a Lena[/c]',NULL,'Mayo 14','[p]Me colgué la llave del cuello con un cordel.[/p][next]5[/next]','[p]Lena puso la llave a contraluz y dijo que sabe qué puerta abre.[/p][next]5[/next]',NULL);
INSERT INTO spanish VALUES(5,2,'La verja cerrada','Querido diario, Lena y yo seguimos el viejo sendero hasta una verja en lo hondo del bosque. Su cerradura es tan grande como mi mano.
[p]La llave encaja. No la giramos. Todavía no.[/p]
[q]¿Cuándo volvemos?[/q][c]Al amanecer[/c][c]Después de clase[/c]',NULL,'Mayo 20','[p]Quedamos en la verja al amanecer.[/p][next]6[/next]','[p]Iremos directas después de clase.[/p][next]6[/next]',NULL);
INSERT INTO spanish VALUES(6,2,'El jardín','Querido diario, detrás de la verja hay un jardín que nadie cuida desde hace años, con un banco en medio.
[attach]2[/attach]
[p]En el banco hay una R tallada, igual que en mi carta.[/p]
[q]¿Quién puede hablarnos de R?[/q][c]Mamá[/c][c]La vecina[/c]',NULL,'Mayo 23','[p]Mamá no lo sabía, pero nos dijo que preguntáramos en la casa de al lado.[/p][next]7[/next]','[p]La vecina nos invitó a tomar el té.[/p][next]7[/next]',NULL);
INSERT INTO spanish VALUES(7,2,'R','Querido diario, la vecina se rió y nos contó que R era su hermana, que vivió en nuestra casa hace mucho y adoraba los acertijos.
[p]Dejó el jardín para quien encontrara la llave. Creo que ahora somos nosotras.[/p]
[q]¿Qué haremos con el jardín?[/q][c]Plantar algo nuevo[/c][c]Dejarlo como está[/c]',NULL,'Mayo 27','[p]Plantamos girasoles junto al banco. Lena dice que a R le gustaría.[/p][end][/end]','[p]Barrimos el sendero y dejamos lo demás como lo tenía R.[/p][end][/end]',NULL);
CREATE TABLE portuguese (did INTEGER PRIMARY KEY, groupid INTEGER, subject TEXT, message TEXT, attachment TEXT, dateofentry TEXT, choice1 TEXT, choice2 TEXT, choice3 TEXT);
INSERT INTO portuguese SELECT * FROM english;
CREATE TABLE german (did INTEGER PRIMARY KEY, groupid INTEGER, subject TEXT, message TEXT, attachment TEXT, dateofentry TEXT, choice1 TEXT, choice2 TEXT, choice3 TEXT);
INSERT INTO german SELECT * FROM english;
COMMIT;
