CREATE TABLE script (
    codigo INTEGER PRIMARY KEY,
    descricao TEXT,
    info TEXT,
    script TEXT
);
