-- The cells that servers host: each row names a cell and holds its JSON schema.
CREATE TABLE IF NOT EXISTS cells (
    "cellName" text PRIMARY KEY,
    "cellSchema" text
);
